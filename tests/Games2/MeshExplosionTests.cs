/*
 * Exercises the mesh-explosion components through the test host: ClickOrTapToExplode on a box that
 * has a MeshExploder on itself and on a child, and the two fragment-removal components
 * DestroyAfterTime and DestroyOnFadeCompletion. Each test resets the host, builds its objects,
 * steps frames and checks activity, explode counts and whether objects still exist.
 */
using MeshExplosion;
using UnityEngine;
using Xunit;

namespace Tests.Games2
{
    public class MeshExplosionTests
    {
        [Fact]
        public void ClickOrTapToExplodeExplodesAtStartAndAgainOnATouchOnIt()
        {
            Host.Reset();
            S.Cam(Vector3.zero);
            var rock = S.Box("rock", new Vector3(0, 0, 10), Vector3.one);
            var own = rock.AddComponent<MeshExploder>();
            var part = S.Go("part", parent: rock).AddComponent<MeshExploder>();
            rock.AddComponent<ClickOrTapToExplode>();
            // The first frame alone explodes the rock, with no input given. Both exploders count
            // one explosion: the rock's own and the child's.
            Host.Frame();
            Assert.False(rock.activeSelf);
            Assert.Equal(1, own.explodeCount); Assert.Equal(1, part.explodeCount);
            rock.SetActive(true);
            // A touch at (3,3,10) falls outside the 1x1 box at (0,0,10), so the reactivated rock
            // stays active.
            Host.SetTouches(new Touch { fingerId = 0, position = S.Screen(new Vector3(3, 3, 10)) });
            Host.Frame();
            Assert.True(rock.activeSelf);
            Host.SetTouches(); Host.Frame();
            Host.SetTouches(new Touch { fingerId = 1, position = S.Screen(rock.transform.position) });
            Host.Frame();
            Assert.False(rock.activeSelf);
            Assert.Equal(2, own.explodeCount); Assert.Equal(2, part.explodeCount);
        }

        [Fact]
        public void FragmentsGoAfterTheirTimeOrWhenTheFadeCompletes()
        {
            Host.Reset();
            var timed = new GameObject("timed");
            timed.AddComponent<DestroyAfterTime>().waitTime = 1f;
            var faded = new GameObject("faded");
            faded.AddComponent<DestroyOnFadeCompletion>();
            // Frames of 0.1 s over 0.9 s stay under the 1 s wait, so both objects still exist. The
            // FadeCompleted message then removes the faded one, and 0.3 s more carries the timed
            // one past its wait.
            Host.Run(0.9f, 0.1f);
            Assert.True(timed && faded);
            faded.SendMessage("FadeCompleted");
            Host.Run(0.3f, 0.1f);
            Assert.False(timed || faded);
        }
    }
}
