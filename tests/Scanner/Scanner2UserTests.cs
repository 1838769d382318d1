// Scanner job A21: user actions (UserController, ReUserController) and their callers ShakeObject and Winners.
using System.Linq;
using CymeRio;
using UnityEngine;
using Xunit;
using static Tests.Scanner.ScannerHarness;
using static Tests.Scanner.S2;

namespace Tests.Scanner
{
    public class Scanner2UserTests
    {
        /// <summary>
        /// Three sprites shared by all the controllers these tests build; the actions put indices 1
        /// and 2 into sprite slots.
        /// </summary>
        static readonly Sprite[] sprites = { MainARScene.BlankSprite("s0", 4), MainARScene.BlankSprite("s1", 4), MainARScene.BlankSprite("s2", 4) };

        // the slots a bundle's prefab would carry: text, sprite, animator and toggle 1..3 (toggle 1 starts off)
        static T Ctl<T>(GameObject go) where T : Component
        {
            var c = go.AddComponent<T>();
            // Sets a public field by name, so one helper fills the fields of both UserController
            // and ReUserController.
            void F(string n, object v) => typeof(T).GetField(n).SetValue(c, v);
            GameObject N(string n) { var g = new GameObject(n); g.transform.SetParent(go.transform, false); return g; }
            F("assetbunleName", "SampleCube");
            F("sprites", sprites);
            for (int i = 1; i <= 3; i++)
            {
                // Every text starts as "keep" so a test can tell which slots an action overwrote.
                F("text" + i, N("text" + i).AddComponent<TextMesh>());
                ((TextMesh)typeof(T).GetField("text" + i).GetValue(c)).text = "keep";
                F("sprite" + i, N("sprite" + i).AddComponent<SpriteRenderer>());
                F("anim" + i, N("anim" + i).AddComponent<Animator>());
                F("actUnAct" + i, N("act" + i));
            }
            // Slot 1's object starts off; the tests then check whether an action switched it on.
            go.transform.Find("act1").gameObject.SetActive(false);
            return c;
        }

        static string Txt(Component c, int i) => ((TextMesh)c.GetType().GetField("text" + i).GetValue(c)).text;
        static GameObject Act(Component c, int i) => c.transform.Find("act" + i).gameObject;
        /// <summary>
        /// True when the animator's layer-0 state has the given name.
        /// </summary>
        static bool Anim(Component c, int i, string s) => ((Animator)c.GetType().GetField("anim" + i).GetValue(c)).GetCurrentAnimatorStateInfo(0).IsName(s);

        [Fact]
        public void A21_UserAction()
        {
            Start(until: () => Target(U + "11") != null);
            // the bundle's prefab as the start builds it: UserController slots and a ShakeObject calling it
            var uc = LoadBundle(Found(U + "11", "m11")).transform.Find("SampleCube").GetComponent<UserController>();
            // One extra frame lets the loaded prefab finish its setup before the shake.
            Run(0.1f);
            int vib = Host.Vibrations;
            // One frame at 2.5 on y and then back to 1 counts as a single shake.
            Host.SetAcceleration(new Vector3(0, 2.5f, 0));
            Host.Frame(0.05f);
            Host.SetAcceleration(new Vector3(0, 1, 0));
            // The shake fills every slot: greeting, score, sprites, animations and toggles.
            Assert.True(Until(() => uc.text1.text == "Hello u1001"));
            Assert.Equal(vib + 1, Host.Vibrations);
            Assert.Equal("Score: 42", uc.text2.text);
            Assert.Same(uc.sprites[1], uc.sprite1.sprite);
            Assert.Same(uc.sprites[2], uc.sprite2.sprite);
            Assert.True(Anim(uc, 1, "Idle") && Anim(uc, 2, "Jump"));
            Assert.True(uc.actUnAct1.activeSelf);
            Assert.False(uc.actUnAct2.activeSelf);
            // No second vibration follows in the next 0.5 s, so one shake acts once.
            Run(0.5f);
            Assert.Equal(vib + 1, Host.Vibrations);
        }

        // a scene of its own: allARdata/<ruid>/UserController with a ReUserController, a Winners
        static ReUserController Scene(bool withUser, string ruid = U + "11")
        {
            var all = new GameObject("allARdata");
            var r = new GameObject(ruid);
            r.transform.SetParent(all.transform, false);
            // A holder not named "UserController" lets a test compare it with one that is.
            var u = new GameObject(withUser ? "UserController" : "Other");
            u.transform.SetParent(r.transform, false);
            return Ctl<ReUserController>(u);
        }

        [Fact]
        public void A21_ReUserControllerAndWinners()
        {
            Start(user: "u1001", until: () => Util.uidMap.size() >= 6);
            var w = new GameObject("Winners").AddComponent<Winners>();
            w.D = true;
            // A scene whose holder is named "Other" is present while Winners runs.
            var other = Scene(false);
            Run(0.1f);
            w.GetWin();
            // Dindex is still 0 after GetWin here.
            Assert.Equal(0, w.Dindex);
            Object.Destroy(w.gameObject);
            // A ruid that matches no target.
            var lost = Scene(true, "nobody");
            // userAction(2) on the "Other" scene fills text 2 and animation 2 only; both toggles
            // stay off and text 1 keeps "keep".
            other.userAction(2);
            lost.userAction(2);
            Run(0.1f);
            Assert.True(Until(() => Txt(other, 2) == "Score: 42"));
            Assert.Equal("keep", Txt(other, 1));
            Assert.True(Anim(other, 2, "Jump"));
            Assert.False(Act(other, 2).activeSelf);
            Assert.False(Act(other, 1).activeSelf);
            Run(0.5f);
            // The controller under the "nobody" ruid is not changed.
            Assert.Equal("keep", Txt(lost, 2));
            // Destroying the root removes the whole allARdata tree, so the next Scene call does
            // not find the old one.
            Object.Destroy(lost.transform.root.gameObject);
            Run(0.1f);
            var user = Scene(true);
            w = new GameObject("Winners").AddComponent<Winners>();
            w.D = true;
            Run(0.1f);
            w.GetWin();
            // The tier comes from the score: 10 gives 1, 1 gives 2, and any other value gives 3.
            int tier = w.Score == 10 ? 1 : w.Score == 1 ? 2 : 3;
            Assert.True(Until(() => Txt(user, tier) != "keep"));
            // Only that tier's text changes, and tier 3 becomes empty.
            Assert.Equal(new[] { "Hello u1001", "Score: 42", "" }[tier - 1], Txt(user, tier));
            Assert.Equal(2, new[] { 1, 2, 3 }.Count(i => Txt(user, i) == "keep"));
            int score = w.Score;
            // With Dindex set to 10, GetWin leaves Score unchanged.
            w.Dindex = 10;
            w.GetWin();
            Assert.Equal(score, w.Score);
            var next = new GameObject("Winners").AddComponent<Winners>();
            // A newly added Winners becomes the current Instance.
            Assert.Same(next, Winners.Instance);
        }
    }
}
