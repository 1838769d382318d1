/*
 * Tests for a charge-and-jump game: TabJump charges while the button is held, jumps on release,
 * spawns the next "box" and scores landings, and TabJumplogo chains an intro through its targets
 * to a star. Layer 9 marks the box to jump to, 8 one already reached, and 10 the floor. Stage
 * makes the player with gravity off so it stays put, Tab wires TabJump's UI, and Leap holds and
 * releases the button, then freezes the player once a landing check passes.
 */
using Jump;
using UnityEngine;
using Xunit;
using G = Tests.S;

namespace Tests.Games1
{
    public class JumpTests
    {
        Rigidbody rb;

        GameObject Stage(Vector3 at)
        {
            // The seed keeps the spawned box placement repeatable.
            G.Reset(2);
            G.Cam(new Vector3(0, 4, -6));
            var floor = G.Box("Floor", new Vector3(0, -6, 0), new Vector3(60, 1, 60)); floor.layer = 10;
            var p = G.Box("Player", at);
            rb = p.AddComponent<Rigidbody>(); rb.useGravity = false;
            p.AddComponent<Animation>(); p.AddComponent<AudioSource>();
            return p;
        }

        static GameObject Block(string name, Vector3 pos, int layer) { var b = G.Box(name, pos); b.layer = layer; return b; }

        // the stand-in's physics has no collision response: the test holds the player where it lands
        void Leap(int hold, System.Func<bool> landed)
        {
            // Each held frame of 0.02 s adds charge, so hold sets the jump length.
            Host.SetMouseButton(0, true);
            for (int i = 0; i < hold; i++) Host.Frame(0.02f);
            // Gravity is switched on only for the flight.
            rb.useGravity = true;
            Host.SetMouseButton(0, false);
            // At most 150 frames, 3 s, are waited for the landing check.
            for (int i = 0; i < 150 && !landed(); i++) Host.Frame(0.02f);
            // Stopping and disabling gravity freezes the player where it landed.
            rb.velocity = Vector3.zero; rb.useGravity = false;
        }

        TabJump Tab(GameObject p)
        {
            var tj = p.AddComponent<TabJump>();
            tj.scoretxt = G.Text("Score");
            tj.scoretext = G.Go("Plus").AddComponent<TextMesh>(); tj.scoretext.gameObject.SetActive(false);
            tj.effect = G.Go("Effect").AddComponent<ParticleSystem>();
            tj.gameover = G.Go("GameOver"); tj.gameover.SetActive(false);
            // The only cube prefab is the template for spawned boxes, which are named "box".
            var cube = G.Prefab("Cube"); cube.AddComponent<BoxCollider>();
            tj.cubes = new[] { cube };
            return tj;
        }

        [Fact]
        public void ChargeJumpLandOnTheNextBoxAndScore()
        {
            // The player stands 0.3 off the centre of the first box.
            var p = Stage(new Vector3(0.3f, 0.95f, 0));
            var tj = Tab(p);
            var first = Block("first", Vector3.zero, 9);
            // After start the first box becomes layer 8 and a new box appears at (5,0,0) on layer
            // 9, with the score still "0".
            Host.Run(0.06f, 0.02f);
            Assert.Equal("0", tj.scoretxt.text);
            Assert.Equal(8, first.layer);
            var next = GameObject.Find("box");
            Assert.Equal(9, next.layer);
            Assert.Equal(new Vector3(5, 0, 0), next.transform.position);
            // A 36-frame charge, 0.72 s, reaches the new box: the score shows "1" with a "+1"
            // popup, the box turns to layer 8 and another box spawns.
            Leap(36, () => tj.scoretxt.text != "0");
            Assert.Equal("1", tj.scoretxt.text);
            Assert.Equal("+1", tj.scoretext.text);
            Assert.True(tj.scoretext.gameObject.activeSelf);
            Assert.Equal(8, next.layer);
            Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<BoxCollider>(), b => b.name == "box").Length);
            Assert.False(tj.gameover.activeSelf);
        }

        [Fact]
        public void ACentreLandingScoresTwoAndTheFloorEndsTheGame()
        {
            // Standing at the box's centre makes the start landing show "+2" and play the effect.
            var p = Stage(new Vector3(0, 0.95f, 0));
            var tj = Tab(p);
            Block("first", Vector3.zero, 9);
            Host.Run(0.06f, 0.02f);
            Assert.Equal("1", tj.scoretxt.text);
            Assert.Equal("+2", tj.scoretext.text);
            Assert.True(tj.effect.isPlaying);
            // A 10-frame charge falls short onto the floor, which ends the game.
            Leap(10, () => GameManger.gameOverAlready);
            Assert.True(tj.gameover.activeSelf);
            // After game over, holding the button builds no charge.
            Host.SetMouseButton(0, true); Host.Run(0.1f, 0.02f);
            Assert.Equal(0f, tj.DropForce);
        }

        [Fact]
        public void LogoIntroChainsItsTargetsOpensGetsAndFallsBackToTheStar()
        {
            var p = Stage(new Vector3(0, 0.95f, 0));
            rb.mass = 3;
            var lg = p.AddComponent<TabJumplogo>();
            lg.anima = G.Go("Logo").AddComponent<Animator>();
            lg.star = G.Go("Star", new Vector3(0, 3, 0)).transform;
            var start = Block("start", Vector3.zero, 9);
            // Targets start on layer 0 and are switched to 9 one at a time.
            lg.target = new[] { Block("t0", new Vector3(3, 0, 0), 0).transform, Block("t1", new Vector3(3, 0, 3), 0).transform };
            Host.Run(0.06f, 0.02f);
            Assert.Equal(8, start.layer);
            // The start box is turned to z -90 (an eulerAngles.z of 270, minus 360).
            Assert.Equal(-90f, start.transform.eulerAngles.z - 360f, 1);
            Assert.Equal(9, lg.target[0].gameObject.layer);
            // Reaching target 0 sets i to 1, the "open" bool and target 1 to layer 9; reaching
            // target 1 sets i to 2 and "get" and turns it to y 270.
            Leap(35, () => lg.target[0].gameObject.layer == 8);
            Assert.Equal(1, lg.i);
            Assert.True(lg.anima.GetBool("open"));
            Assert.Equal(9, lg.target[1].gameObject.layer);
            Leap(35, () => lg.anima.GetBool("get"));
            Assert.Equal(2, lg.i);
            Assert.Equal(270f, lg.target[1].eulerAngles.y, 1);
            // The last leap is expected to put the player exactly on the star.
            Leap(60, () => p.transform.position == lg.star.position);
            Assert.Equal(lg.star.position, p.transform.position);
        }
    }
}
