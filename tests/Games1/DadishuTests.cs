/*
 * xUnit tests for a whack-a-mole game built from the GameManger, GetScore, GameTime, RandomObj,
 * ClickObject, Desoryobj and GameOverAni components. Field builds a seeded scene: three inactive
 * moles that a RandomObj spawner switches on, a score object and a countdown. Each test advances
 * time with Host.Run or Host.Frame, clicks through G.Click, then checks the score, the timer text,
 * the game-over panel and the reset. GameManger.gameOverAlready is static, and the tests both read
 * and write it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using G = Tests.S;

namespace Tests.Games1
{
    public class DadishuTests
    {
        /// <summary>
        /// Field fills these so each test can inspect the scene after driving it.
        /// </summary>
        GameTime gt; GetScore sc; RandomObj ro; GameObject[] moles; GameObject panel;

        /// <summary>
        /// time becomes the starting countdown in seconds, in gt.timer; the number passed to
        /// G.Reset keeps the spawner's random choices repeatable, so "some mole is up" can be
        /// asserted.
        /// </summary>
        void Field(float time)
        {
            G.Reset(3);
            G.Cam(new Vector3(0, 0, -10));
            G.Go("GameManager").AddComponent<GameManger>();
            sc = G.Go("Score").AddComponent<GetScore>(); sc.text = G.Text("ScoreText");
            gt = G.Go("GameTime").AddComponent<GameTime>(); gt.timer = time; gt.txets = G.Text("TimeText").gameObject;
            panel = G.Go("GameOver"); panel.SetActive(false); gt.gameover = panel;
            moles = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                moles[i] = G.Box("mole" + i, new Vector3(i * 3 - 3, 0, 0));
                var c = moles[i].AddComponent<ClickObject>();
                // Each mole's click is routed to the "Score" method on the score object.
                c.clickObjectName = moles[i].name; c.clickHandle = sc.gameObject; c.clickHandleMethodName = "Score"; c.clickLimit = 10;
                // unact with t = 2 makes the mole hide itself after 2 seconds; the second test
                // shows unact hiding an object while des destroys it.
                var d = moles[i].AddComponent<Desoryobj>(); d.unact = true; d.t = 2;
                // Moles start hidden; only the spawner turns them on.
                moles[i].SetActive(false);
            }
            // With setact and actprefab, the spawner activates existing moles from the array every
            // randtime, 0.5 s, instead of cloning a prefab.
            ro = G.Go("Spawner").AddComponent<RandomObj>(); ro.setact = true; ro.actprefab = moles; ro.randtime = 0.5f;
        }

        [Fact]
        public void MolesPopUntilGameOverAndClicksScore()
        {
            Field(3);
            // The test later expects the Animator bool named by trigger, "over", to be set when
            // the game ends.
            var ani = G.Go("OverAni").AddComponent<GameOverAni>(); ani.ani = ani.gameObject.AddComponent<Animator>(); ani.trigger = "over";
            // 0.55 s is just past one 0.5 s spawn interval, so at least one mole should be active.
            Host.Run(0.55f, 0.05f);
            GameObject up = System.Array.Find(moles, m => m.activeSelf);
            Assert.NotNull(up);
            int vib = Host.Vibrations;
            // One click on a raised mole adds exactly 1 to the score, updates the text and
            // triggers one vibration.
            G.Click(up.transform.position);
            Assert.Equal(1f, sc.score);
            Assert.Equal("1", sc.text.text);
            Assert.Equal(vib + 1, Host.Vibrations);
            // A click at (0,5,0) hits no mole and must leave the score at 1.
            G.Click(new Vector3(0, 5, 0));
            Assert.Equal(1f, sc.score);
            // 3 s minus the 0.55 s run leaves 2.45 s, which the test expects to show as whole
            // seconds, "00:00:02".
            Assert.Equal("00:00:02", gt.txets.GetComponent<Text>().text);
            // Three more seconds carries the countdown past zero.
            Host.Run(3f, 0.05f);
            Assert.True(panel.activeSelf && GameManger.gameOverAlready && ani.ani.GetBool("over"));
            Assert.Equal("Gameover", gt.txets.GetComponent<Text>().text);
            // Once the game is over, the test expects no mole to be reactivated over 1 s, which is
            // two spawn intervals.
            foreach (var m in moles) m.SetActive(false);
            Host.Run(1f, 0.05f);
            Assert.DoesNotContain(moles, m => m.activeSelf);
        }

        [Fact]
        public void FixAndScopeModesCloneOnTheirTimerAndDesoryobjHidesOrDestroys()
        {
            G.Reset();
            var mole = G.Prefab("mole");
            // Clones of this prefab destroy themselves 0.5 s after they appear.
            var d = mole.AddComponent<Desoryobj>(); d.des = true; d.t = 0.5f;
            var holes = new[] { G.Go("h0", new Vector3(1, 0, 0)).transform, G.Go("h1", new Vector3(-1, 0, 0)).transform };
            // Rotating one hole lets the test check that a clone copies the hole's rotation as
            // well as its position.
            holes[1].rotation = Quaternion.Euler(0, 90, 0);
            // fix and scope are both set here, yet the test expects this spawner's clone at one of
            // the fixtran holes.
            var fix = G.Go("Fix").AddComponent<RandomObj>(); fix.fix = true; fix.scope = true; fix.fixtran = holes; fix.prefab = mole; fix.randtime = 0.3f;
            var scope = G.Go("Scope").AddComponent<RandomObj>(); scope.scope = true; scope.prefab = mole; scope.randtime = 0.3f;
            // The scope spawner places clones within the min/max offsets of Area at (10,0,0), so x
            // lands in 9..11 and y and z in -1..1.
            scope.scopeobj = G.Go("Area", new Vector3(10, 0, 0)).transform;
            scope.minx = scope.miny = scope.minz = -1; scope.maxx = scope.maxy = scope.maxz = 1;
            var hide = G.Go("Hide").AddComponent<Desoryobj>(); hide.unact = true; hide.t = 0.5f;
            // The flag is set on purpose: both clone modes are still expected to spawn while it is
            // true.
            GameManger.gameOverAlready = true;
            Host.Run(0.25f, 0.05f);
            // At 0.25 s, before the 0.3 s randtime, the prefab's component is not counted and only
            // Hide holds a Desoryobj.
            Assert.Single(Object.FindObjectsOfType<Desoryobj>());
            // 0.35 s in total is past randtime, so each spawner has produced one clone.
            Host.Run(0.1f, 0.05f);
            var clones = System.Array.FindAll(Object.FindObjectsOfType<Desoryobj>(), o => o.name == "mole(Clone)");
            Assert.Equal(2, clones.Length);
            Transform a = clones[0].transform, b = clones[1].transform;
            Assert.True(System.Array.Exists(holes, h => h.position == a.position && h.rotation == a.rotation));
            Assert.InRange(b.position.x, 9, 11); Assert.InRange(b.position.y, -1, 1); Assert.InRange(b.position.z, -1, 1);
            Assert.True(hide.gameObject.activeSelf);
            // At 0.55 s Hide (t 0.5) is deactivated, while the clones born near 0.3 s are only
            // about 0.25 s into their 0.5 s life.
            Host.Run(0.2f, 0.05f);
            Assert.False(hide.gameObject.activeSelf);
            Assert.True(a != null);
            // At 0.85 s both clones are past 0.5 s; destroyed Unity objects compare equal to null.
            Host.Run(0.3f, 0.05f);
            Assert.True(a == null && b == null);
        }

        [Fact]
        public void ResetRestoresTimerPanelAndBothScoresOnce()
        {
            // A 0.1 s countdown lets the game end within the first 0.3 s run.
            Field(0.1f);
            var sc2 = G.Go("Score2").AddComponent<GetScore>(); sc2.text = G.Text("ScoreText2");
            var ra = G.Resetter(moles[0]);
            // The reset component gets the timer and both scores, so the test can check that all
            // three are restored.
            var rg = G.Go("Reset").AddComponent<Dadishu.ResetGame>(); rg.gametime = gt; rg.score = sc; rg.score2 = sc2;
            Host.Run(0.3f, 0.05f);
            // The scores are set after game over so that clearing them is visible.
            sc.score = 4; sc2.score = 2;
            Assert.True(panel.activeSelf && GameManger.gameOverAlready);
            // One frame after the click, ResetGame is back to false, which shows the reset runs
            // once; the panel, the flag and the mole are all cleared.
            ra.OnClickResetGame();
            Host.Frame(0.05f);
            Assert.False(ra.ResetGame || panel.activeSelf || GameManger.gameOverAlready || moles[0].activeSelf);
            Assert.Equal(0f, sc.score + sc2.score);
            // After a further second the spawner works again, and the timer reads near 9, roughly
            // 10 s minus the time run since the reset.
            Host.Run(1f, 0.05f);
            Assert.True(moles[0].activeSelf);
            Assert.InRange(gt.timer, 8.9f, 9.1f);
        }
    }
}
