/*
 * Tests for a catch game in which Down moves the chest Baoxiang sideways under a dragged pointer,
 * drops jinbi and zhadan pickups with Trandown, scores catches and ends when Gametime runs out.
 * Stage builds a seeded scene with the floor on layer 10 and zeroes the static Down.index before
 * each test. Pickup builds trigger spheres that tests can put straight onto the chest or the
 * floor. The tests check dragging, streak scoring, the bomb penalty, the floor ending a streak,
 * and a reset that runs once.
 */
using DownGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using G = Tests.S;

namespace Tests.Games1
{
    public class DownGameTests
    {
        Down dn; GameObject box;

        void Stage(float time)
        {
            G.Reset(5);
            // Down.index is static, so without this it would carry the previous test's streak.
            Down.index = 0;
            G.Cam(new Vector3(0, 0, -10));
            G.Box("Back", new Vector3(0, 0, 3), new Vector3(40, 40, 0.1f));
            // Layer 10 marks the floor; the second test expects a pickup touching it to reset
            // Down.index to 0.
            G.Box("Floor", new Vector3(0, -6, 0), new Vector3(40, 1, 4)).layer = 10;
            box = G.Box("Baoxiang", new Vector3(0, -3, 0));
            dn = box.AddComponent<Down>();
            dn.Gametime = time;
            // These two objects serve as templates: the first test expects them hidden and
            // Trandown copies spawned in their place.
            dn.down = Pickup("jinbi", new Vector3(0, 4, 0)); dn.up = Pickup("zhadan", new Vector3(-3, 4, 0));
            dn.sco = G.Text("Score"); dn.ti = G.Text("Time"); dn.overtext = G.Text("Over");
            dn.gameove = G.Go("GameOver"); dn.gameove.SetActive(false);
            dn.ani = G.Go("Flash").AddComponent<Animator>();
            dn.jia = G.Go("Plus").AddComponent<ParticleSystem>(); dn.jian = G.Go("Minus").AddComponent<ParticleSystem>();
        }

        /// <summary>
        /// Each test pickup is a trigger sphere with a body and Trandown; falls only selects the
        /// argument given to G.Body, and tests pass false when placing a pickup directly on the
        /// chest or floor.
        /// </summary>
        static GameObject Pickup(string name, Vector3 pos, bool falls = true)
        {
            var p = G.Go(name, pos);
            p.AddComponent<SphereCollider>().isTrigger = true;
            G.Body(p, !falls);
            p.AddComponent<Trandown>();
            return p;
        }

        [Fact]
        public void CatchRoundSpawnsFollowsThePointerScoresAndEnds()
        {
            Stage(5);
            Host.Run(1f, 0.05f);
            Assert.False(dn.down.activeSelf || dn.up.activeSelf);
            Assert.NotEmpty(Object.FindObjectsOfType<Trandown>());
            // Pressing on the chest and then moving the pointer to a point on the back plane at z
            // 3 should move the chest to that x.
            Host.SetMousePosition(G.Screen(box.transform.position)); Host.SetMouseButton(0, true); Host.Frame(0.05f);
            Host.SetMousePosition(G.Screen(new Vector3(2, -3, 3))); Host.Frame(0.05f);
            Assert.InRange(box.transform.position.x, 1.95f, 2.05f);
            // Only x follows the pointer; y stays at -3.
            Assert.Equal(-3f, box.transform.position.y);
            // After the button is released, moving the pointer to x = 3 must not move the chest,
            // which stays at 0.
            Host.SetMousePosition(G.Screen(new Vector3(0, -3, 3))); Host.Frame(0.05f);
            Host.SetMouseButton(0, false); Host.Frame(0.05f);
            Host.SetMousePosition(G.Screen(new Vector3(3, -3, 3))); Host.Frame(0.05f);
            Assert.Equal(0f, box.transform.position.x, 3);
            // With 5 s of Gametime and over 1 s already gone, 4 s more ends the round.
            Host.Run(4f, 0.05f);
            Assert.True(dn.Score > 0);
            // At the end the panel shows, the flash animator stops, the final score is copied to
            // overtext and the time text reads "0".
            Assert.True(dn.gameove.activeSelf && !dn.ani.enabled);
            Assert.Equal(dn.sco.text, dn.overtext.text);
            Assert.NotEqual("0", dn.overtext.text);
            Assert.Equal("0", dn.ti.text);
        }

        [Fact]
        public void JinbiScoresOneThenTwoOnAStreakZhadanCostsFiveAndTheFloorEndsTheStreak()
        {
            Stage(100);
            Host.Frame(0.05f);
            // These are the expected running scores: the first three catches add 1 each, and the
            // fourth, on a streak, adds 2 (3 + 2 = 5).
            int[] after = { 1, 2, 3, 5 };
            foreach (int s in after)
            {
                var j = Pickup("jinbi", box.transform.position, false);
                Host.Run(0.1f, 0.05f);
                Assert.True(j == null);
                Assert.Equal(s, dn.Score);
            }
            Assert.True(dn.jia.isPlaying && !dn.jian.isPlaying);
            // A bomb takes 5 points, 5 - 5 = 0; the minus effect plays and Down.index becomes 1.
            Pickup("zhadan", box.transform.position, false);
            Host.Run(0.1f, 0.05f);
            Assert.Equal(0, dn.Score);
            Assert.True(dn.jian.isPlaying);
            Assert.Equal(1, Down.index);
            // A jinbi placed on the floor at y -6 is destroyed and sets Down.index back to 0.
            var f = Pickup("jinbi", new Vector3(5, -6, 0), false);
            Host.Run(0.1f, 0.05f);
            Assert.True(f == null);
            Assert.Equal(0, Down.index);
        }

        [Fact]
        public void ResetRestoresTheRoundOnce()
        {
            Stage(0.1f);
            var ra = G.Resetter(G.Go("Deco"));
            // The ResetGame component sits on the chest; the resetter is given a separate
            // decoration object.
            box.AddComponent<DownGame.ResetGame>();
            Host.Run(0.3f, 0.05f);
            // The score is set after the round ends so the reset's zeroing can be seen.
            dn.Score = 7;
            Assert.True(dn.gameove.activeSelf);
            ra.OnClickResetGame();
            Host.Frame(0.05f);
            Assert.False(ra.ResetGame || dn.gameove.activeSelf);
            Assert.True(dn.ani.enabled);
            Assert.Equal(0, dn.Score);
            Host.Run(1f, 0.05f);
            // The reset gives a fresh 60 s round, so about 59 s remain after one more second.
            Assert.InRange(dn.Gametime, 58.9f, 59.1f);
        }
    }
}
