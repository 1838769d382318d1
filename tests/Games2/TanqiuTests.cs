/*
 * Tests the Tanqiu brick game. BallPlay on the ball scatters clones of two brick prefabs whose
 * EnterSource Source is 1 or 2. It aims while the left button is held and launches on release.
 * Each scene seeds Random and sets gameOverAlready true, and the second test shows BallPlay clears
 * it. The first test clears every brick by moving the ball onto each one and away. The second
 * bounces the ball off four layer-8 walls through six returns and checks that the game ends.
 */
using System.Linq;
using Tanqiu;
using UnityEngine;
using Xunit;

namespace Tests.Games2
{
    public class TanqiuTests
    {
        // the ball "TanqiuPlayer" aiming (layer 9) at the launcher line, bricks worth 1 and 2 hits
        static BallPlay Scene(Vector3 at)
        {
            Host.Reset();
            Random.InitState(3);
            GameManger.gameOverAlready = true; // as a game that ended before leaves it
            S.Cam(Vector3.zero);
            var bricks = new[] { 1, 2 }.Select(n =>
            {
                var b = S.Prefab("brick" + n);
                b.AddComponent<BoxCollider>();
                var e = b.AddComponent<EnterSource>();
                e.Source = n;
                e.text = S.Go("count", parent: b).AddComponent<TextMesh>();
                return b;
            }).ToArray();
            var ball = S.Go("TanqiuPlayer", at, layer: 9);
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<SphereCollider>();
            var play = ball.AddComponent<BallPlay>();
            play.prefab = bricks;
            play.line = S.Go("line", at);
            play.line.transform.eulerAngles = new Vector3(0, 0, 180);
            play.line.SetActive(false);
            play.win = S.Go("win");
            play.win.SetActive(false);
            Host.Frame(0.02f);
            return play;
        }

        [Fact]
        public void BricksAreScatteredTheBallIsAimedAndLaunchedAndClearingThemWins()
        {
            var play = Scene(new Vector3(0, 6, 14.5f));
            var rig = play.GetComponent<Rigidbody>();
            // With seed 3 the scatter gives five or six bricks, all at the ball's depth of 14.5.
            Assert.InRange(play.game.Count, 5, 6);
            Assert.All(play.game, b => Assert.Equal(14.5f, b.transform.position.z));
            // Holding the button with Mouse X at 30 shows the aim line and makes the body
            // kinematic. Releasing hides the line and moves the ball to layer 10.
            Host.SetMouseButton(0, true); Host.SetAxis("Mouse X", 30); Host.Frame(0.02f);
            Assert.True(play.line.activeSelf);
            Assert.True(rig.isKinematic);
            Host.SetMouseButton(0, false); Host.SetAxis("Mouse X", 0); Host.Frame(0.02f);
            Assert.False(play.line.activeSelf);
            Assert.Equal(10, play.gameObject.layer);
            Host.Frame(0.02f);
            // One frame after launch, the velocity is about (15, -30).
            Assert.Equal(15f, rig.velocity.x, 2);
            Assert.Equal(-30f, rig.velocity.y, 0);
            var texts = play.game.Select(b => b.GetComponent<EnterSource>().text).ToArray();
            Host.Frame(0.02f);
            Assert.Contains(play.game, b => b.name == "brick2(Clone)");
            // Each count text equals character 5 of its brick's clone name, which is that brick's
            // Source.
            Assert.All(texts, t => Assert.Equal(t.transform.parent.name.Substring(5, 1), t.text));
            // For each brick, resting the ball on it with drag 0.5 resets drag to 0. Moving the
            // ball away for a frame then destroys a one-hit brick, or drops a two-hit brick's
            // count to "1" and leaves it in play.
            while (play.game.Count > 0)
            {
                var b = play.game[0];
                int left = b.GetComponent<EnterSource>().Source - 1;
                rig.drag = 0.5f; rig.velocity = Vector3.zero;
                play.transform.position = b.transform.position;
                Host.Frame(0.02f);
                Assert.Equal(0f, rig.drag);
                play.transform.position = new Vector3(50, 0, 0);
                Host.Frame(0.02f);
                Assert.Equal(left > 0, (bool)b);
                if (left > 0) Assert.Equal("1", b.GetComponent<EnterSource>().text.text);
            }
            // With no bricks left, the win object appears, the game is over and the ball is
            // kinematic.
            Host.Frame(0.02f);
            Assert.True(play.win.activeSelf);
            Assert.True(GameManger.gameOverAlready);
            Assert.True(rig.isKinematic);
        }

        [Fact]
        public void FourWallHitsReturnTheBallAndTheSixthReturnEndsTheGame()
        {
            var at = new Vector3(30, 0, 0);
            var play = Scene(at);
            // Four 4 x 1 x 4 walls on layer 8 are stacked 2 units apart below the ball.
            for (int i = 1; i <= 4; i++) S.Box("wall", at - new Vector3(0, 2 * i, 0), new Vector3(4, 1, 4), layer: 8);
            for (int round = 1; round <= 6; round++)
            {
                Assert.False(GameManger.gameOverAlready);
                Host.SetMouseButton(0, true); Host.Frame(0.005f);
                Host.SetMouseButton(0, false); Host.Frame(0.005f);
                // Waits up to 200 frames of 5 ms for the ball to come back to layer 9. Each return
                // raises index by one, puts the ball back at its start and leaves drag at 0.
                for (int f = 0; f < 200 && play.gameObject.layer != 9; f++) Host.Frame(0.005f);
                Assert.Equal(9, play.gameObject.layer);
                Assert.Equal(round, play.index);
                S.Near(at, play.transform.position);
                Assert.Equal(0f, play.GetComponent<Rigidbody>().drag);
            }
            // After the sixth return the game is over. A further press and release leaves the ball
            // where it is and shows no win.
            Assert.True(GameManger.gameOverAlready);
            Host.SetMouseButton(0, true); Host.Frame(0.005f);
            Host.SetMouseButton(0, false); Host.Run(0.1f, 0.005f);
            S.Near(at, play.transform.position);
            Assert.False(play.win.activeSelf);
        }
    }
}
