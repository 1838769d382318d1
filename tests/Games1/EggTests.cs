/*
 * One test for an egg-smashing game: EggsHammer moves the hammer to a clicked egg, Egg counts hits
 * and tilts, and Winners records the hatch. It shows that early clicks during the warm-up, clicks
 * while the hammer animator is in "hit", and clicks off an egg do not count. The second valid hit
 * hides the egg and spawns a chick clone where the egg was.
 */
using Egg;
using UnityEngine;
using Xunit;
using G = Tests.S;

namespace Tests.Games1
{
    public class EggTests
    {
        [Fact]
        public void TwoHitsOnAnEggAfterTheWarmUpWinAndHatchIt()
        {
            G.Reset();
            G.Cam(new Vector3(0, 0, -10));
            // The test turns on the isDebug and D flags before play starts.
            var user = G.Go("UserController").AddComponent<ReUserController>(); user.isDebug = true;
            var win = G.Go("Winners").AddComponent<Winners>(); win.D = true;
            var hammer = G.Box("Hammer", new Vector3(0, 4, 0));
            // The hammer's Animator state matters: later the test expects a click during "hit" to
            // leave the hammer at rest.
            var ani = hammer.AddComponent<Animator>(); ani.Play("idle");
            var eh = hammer.AddComponent<EggsHammer>();
            eh.dis = G.Go("Chick"); eh.dis.SetActive(false);
            var eggGo = G.Box("egg1", new Vector3(2, 0, 0));
            var egg = eggGo.AddComponent<Egg.Egg>();
            eggGo.AddComponent<Animator>();
            // roteff is expected to appear on a hit, and the hammer moves to cc's position,
            // (2,1,-1).
            egg.roteff = G.Go("RotEff", default, eggGo.transform); egg.roteff.SetActive(false);
            egg.cc = G.Go("cc", new Vector3(2, 1, -1), eggGo.transform);
            G.Box("table", new Vector3(-2, 0, 0));
            // At 0.1 s the hammer's collider is still disabled and a click on the egg is not
            // counted.
            Host.Frame(0.1f);
            Assert.False(hammer.GetComponent<Collider>().enabled);
            G.Click(eggGo.transform.position, 0.1f);
            Assert.Equal(0, egg.index);
            // Two seconds later the warm-up is over.
            Host.Run(2f, 0.1f);
            // A click on the table, which is not an egg, is made before the first real hit.
            G.Click(new Vector3(-2, 0, 0), 0.1f);
            ani.Play("hit");
            G.Click(eggGo.transform.position, 0.1f);
            Assert.Equal(new Vector3(0, 4, 0), hammer.transform.position);
            ani.Play("idle");
            // In "idle" the hit counts: the index becomes 1, the hammer jumps to cc, the egg's
            // animator stops and it tilts 5 to 15 degrees about z.
            G.Click(eggGo.transform.position, 0.1f);
            Assert.Equal(1, egg.index);
            Assert.Equal(new Vector3(2, 1, -1), hammer.transform.position);
            Assert.True(egg.roteff.activeSelf && !eggGo.GetComponent<Animator>().enabled);
            Assert.InRange(eggGo.transform.localEulerAngles.z, 4.9f, 15.1f);
            // After one second the hammer is back at its rest point (0,4,0).
            Host.Run(1f, 0.1f);
            Assert.Equal(new Vector3(0, 4, 0), hammer.transform.position);
            // The second hit wins: Dindex becomes 1, the egg is hidden and a Chick clone appears
            // at the egg's position.
            G.Click(eggGo.transform.position, 0.1f);
            Assert.Equal(1, win.Dindex);
            Assert.False(eggGo.activeSelf);
            var chick = GameObject.Find("Chick(Clone)");
            Assert.Equal(eggGo.transform.position, chick.transform.position);
        }
    }
}
