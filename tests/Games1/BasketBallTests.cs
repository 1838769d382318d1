/*
 * Drives the basketball scripts through a court built in code and checks their visible results.
 * Each test builds its scene, then moves time forward with Host.Run or Host.Frame and presses or
 * releases mouse button 0, so script state changes only inside those calls. The checks cover
 * charging and throwing, scoring once in the goal box, the clock text and game over, the hoop's
 * rim colliders, and a reset that restarts the round.
 */
using BasketBall;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using G = Tests.S;

namespace Tests.Games1
{
    public class BasketBallTests
    {
        Shooter sh; Timer tm; GoalArea ga; Text txt;

        /// <summary>
        /// Every test except the hoop one starts here. time is the clock's start in seconds, 100 by
        /// default. The fields sh, tm, ga and txt keep the parts that the asserts read.
        /// </summary>
        void Court(float time = 100)
        {
            G.Reset();
            G.Cam(new Vector3(0, 1, 0));
            var ball = G.Prefab("Ball");
            ball.AddComponent<ShotBall>(); ball.AddComponent<Rigidbody>(); ball.AddComponent<SphereCollider>();
            ball.transform.localScale = Vector3.one * 0.3f;
            txt = G.Text("TimeText");
            var t = G.Go("Timer");
            tm = t.AddComponent<Timer>(); tm.timer = time; tm.txets = txt.gameObject;
            sh = t.AddComponent<Shooter>(); sh.ballPrefab = ball;
            var goal = G.Box("GoalArea", new Vector3(0, 1, 4.5f), new Vector3(2, 0.6f, 2), true);
            ga = goal.AddComponent<GoalArea>();
            ga.psStar = G.Go("Stars").AddComponent<ParticleSystem>();
            ga.aud = goal.AddComponent<AudioSource>(); ga.aud.clip = Resources.Load<AudioClip>("goal");
        }

        [Fact]
        public void ShooterChargesAndThrowsABallThatScoresOnceAndGoesTwoSecondsLater()
        {
            Court();
            Host.Run(0.1f, 0.05f);
            GameObject ball = sh.objBall;
            Assert.True(ball.GetComponent<Rigidbody>().isKinematic);
            // While held, the ball is kinematic at (0, 0.7, 1). That is 0.3 below and 1 ahead of
            // the camera, which sits at (0, 1, 0).
            Assert.Equal(new Vector3(0, 0.7f, 1), ball.transform.position);
            Host.SetMouseButton(0, true); Host.Run(1f, 0.05f);
            Host.SetMouseButton(0, false); Host.Frame(0.05f);
            Assert.Equal(Shooter.ShotState.Shot, sh.state);
            Assert.True(ball.GetComponent<ShotBall>().isActive);
            Host.Run(1.2f, 0.05f);
            Assert.Equal(1, ga.score);
            Assert.True(ga.psStar.isPlaying && ga.aud.isPlaying);
            Assert.True(sh.objBall != null && sh.objBall != ball && sh.state == Shooter.ShotState.Charging);
            Assert.True(ball != null);
            Host.Run(1.6f, 0.05f);
            // The thrown ball outlived the goal and is gone 1.6 s later, while the score stays 1,
            // so the goal counted only once.
            Assert.True(ball == null);
            Assert.Equal(1, ga.score);
            // The steps add up to 0.1 + 1 + 0.05 + 1.2 + 1.6 = 3.95 s taken from 100, which leaves
            // about 96.05 s, shown as 00:01:36.
            Assert.Equal("00:01:36", txt.text);
        }

        [Fact]
        public void APlainObjectInTheGoalScoresNothing()
        {
            Court();
            // The rock sits at the goal's centre with a collider and a body but gets no ShotBall,
            // so the goal must ignore it.
            var rock = G.Go("Rock", new Vector3(0, 1, 4.5f));
            rock.AddComponent<SphereCollider>(); G.Body(rock);
            Host.Run(0.3f, 0.05f);
            Assert.Equal(0, ga.score);
            Assert.False(ga.psStar.isPlaying);
            Assert.True(rock != null);
        }

        [Fact]
        public void GoalHoopBuildsTwelveRimSpheres()
        {
            G.Reset();
            var hoop = G.Go("Hoop"); hoop.AddComponent<GoalHoop>();
            Host.Frame();
            SphereCollider[] rim = hoop.GetComponents<SphereCollider>();
            Assert.Equal(12, rim.Length);
            Assert.True(Vector3.Distance(new Vector3(0.088f, 2.874f, 2.155f), rim[0].center) < 1e-4f);
            Assert.True(Vector3.Distance(new Vector3(1.134f, 2.874f, 1.109f), rim[3].center) < 1e-4f);
            Assert.Equal(0.042f, rim[6].radius);
        }

        [Fact]
        public void TimerShowsHoursMinutesSecondsThenGameoverAndShootingStops()
        {
            Court(3725.4f);
            Host.Frame(0.05f);
            // The clock starts at 3725.4 s; one 0.05 s frame leaves 3725.35 s, which is 1 h 2 min
            // 5.35 s, shown as 01:02:05.
            Assert.Equal("01:02:05", txt.text);
            tm.timer = 0.1f;
            Host.Run(0.2f, 0.05f);
            Assert.Equal("Gameover", txt.text);
            Assert.True(GameManger.gameOverAlready);
            GameObject held = sh.objBall;
            Host.SetMouseButton(0, true); Host.Run(0.3f, 0.05f);
            Host.SetMouseButton(0, false); Host.Run(0.2f, 0.05f);
            // After game over, pressing and releasing the button neither throws nor replaces the
            // held ball, which stays kinematic.
            Assert.True(sh.objBall == held && sh.state == Shooter.ShotState.Charging);
            Assert.True(held.GetComponent<Rigidbody>().isKinematic);
        }

        [Fact]
        public void ResetRestartsTheRoundOnce()
        {
            Court(0.1f);
            var hoop = G.Go("Hoop");
            var ra = G.Resetter(hoop);
            var rg = G.Go("Reset").AddComponent<ResetGame>();
            rg.timer = tm; rg.goalArea = ga; rg.shooter = sh;
            Host.Run(0.3f, 0.05f);
            // The score is set after game over so that the reset's clearing of it can be seen.
            ga.score = 3;
            Assert.True(GameManger.gameOverAlready);
            GameObject held = sh.objBall;
            ra.OnClickResetGame();
            Host.Frame(0.05f);
            // One frame after the click, the reset has run and cleared its own flag, so it does
            // not run again, and the hoop stays off until the round restarts.
            Assert.False(ra.ResetGame || GameManger.gameOverAlready || hoop.activeSelf);
            Assert.Equal(0, ga.score);
            Host.Run(1f, 0.05f);
            Assert.True(hoop.activeSelf);
            Assert.True(held == null && sh.objBall != null);
            // A clock near 99 one second after the reset means the round restarted from 100.
            Assert.InRange(tm.timer, 98.9f, 99.1f);
            Assert.Equal("00:01:39", txt.text);
        }
    }
}
