// Scanner jobs A1, A2, A18, A19: start-up, offline start, what Config keeps, launch into another scene.
using System.IO;
using System.Linq;
using com.elletor.cymerio.arshowlib;
using CymeRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Scanner.ScannerHarness;

namespace Tests.Scanner
{
    public class Scanner1StartTests
    {
        /// <summary>
        /// Lists the names of a target's direct children, sorted and joined with commas. For
        /// example, a target with image and audio icons gives "audio,image".
        /// </summary>
        static string Icons(string uid) => string.Join(",", Target(uid).transform.Cast<Transform>().Select(c => c.name).OrderBy(n => n));

        [Fact]
        public void A1_StartUpBuildsOneTargetPerMarkerOfCommonUserAndFound()
        {
            // The default start logs in as u1001 and builds 12 targets, one per AR data entry.
            var p = Start(until: () => Util.uidMap.size() == 12);
            Assert.Equal("u1001", Config.useruid);
            Assert.Equal(Svr.BaseUrl, Config.showSvrBase);
            // The login is written to config.db in the persistent data folder.
            Assert.Contains("\"useruid\":\"u1001\"", File.ReadAllText(Application.persistentDataPath + "/arconfig/config.db"));
            Assert.Equal(12, p.allARdata.transform.childCount);
            p.ui.setScanLineActive(false);
            // With no marker found, the scan line comes back on within 1.1 s after being switched
            // off.
            Run(1.1f);
            Assert.True(p.ui.scanLine_P.gameObject.activeSelf);
            // Every target stays inactive until its marker is found.
            Assert.All(p.allARdata.GetComponentsInChildren<CymeRioImageTargetBehaviour>(true), t => Assert.False(t.gameObject.activeSelf));
            Assert.Equal("audio,image", Icons("1612138000000000101"));
            Assert.Equal("image,unity3d", Icons("1612138000000000112"));
            Assert.Equal("video", Icons("1612138000000000107"));
            // Three AR data sets are stored, under keys "3", "u1001" and "u1001-read". The one
            // under "3" holds 6 entries.
            Assert.Equal(new[] { "3", "u1001", "u1001-read" }, Config.local_ARData.data.Keys.OrderBy(k => k));
            Assert.Equal(6, Config.local_ARData.get("3").ar.Count);
        }

        [Fact]
        public void A2_OfflineStartRebuildsTargetsFromSavedDataAndCache()
        {
            // Both starts share one data directory, so the second start can read what the first
            // saved.
            string dir = NewDir();
            var p = Start(dir, until: () => Util.uidMap.size() == 12);
            // Pressing back saves allardata.db before quitting.
            Press("back_P");
            Assert.True(File.Exists(dir + "/arconfig/allardata.db"));
            Svr.Dispose();
            // The offline restart rebuilds all 12 targets from the saved data and sets the
            // no-network hint.
            p = Start(dir, online: false, until: () => Util.uidMap.size() == 12);
            Assert.Equal(12, Util.uidMap.size());
            Assert.Equal("网络未链接,请检查。", p.ui.hint_P.text);
            // cache names are the same in every process, so a later run finds the files
            Assert.EndsWith("/artemp/-1432849362-a.png", Util.getLocalCachedFilePath("http://h/a.png", 1));
        }

        [Fact]
        public void OfflineFirstStartWithoutSavedDataHasNoTargetsAndStillSaves()
        {
            // An offline start with nothing saved builds no targets. Back still quits once and
            // writes allardata.db.
            var p = Start(online: false);
            Run(1f);
            Assert.Equal(0, p.allARdata.transform.childCount);
            Assert.Equal(0, Config.local_ARData.size());
            Press("back_P");
            Assert.Equal(1, Host.QuitCount);
            Assert.True(File.Exists(Application.persistentDataPath + "/arconfig/allardata.db"));
        }

        [Fact]
        public void A18_ReadsBeforeLoginComeBackOnNextStart()
        {
            string dir = NewDir();
            Start(dir, user: "", until: () => Util.uidMap.size() == 6);
            // A code scanned without a login is stored under "-1".
            Qr("{base}/show/app/scan/qr?u=1612138000000000108");
            Assert.True(Until(() => Target("1612138000000000108") != null));
            Assert.Equal(new[] { "1612138000000000108" }, Config.local_userRead.get("-1"));
            Press("back_P");
            // On the next start without a login there are 7 uids: the usual 6 plus the one read
            // earlier.
            Start(dir, user: "", until: () => Util.uidMap.size() == 7);
            Assert.NotNull(Target("1612138000000000108"));
            Assert.Contains("1612138000000000108", Config.local_userRead.get("-1"));
        }

        [Fact]
        public void A18_StartWithQueryKeepsStoredLoginAndLoadsMerchantMask()
        {
            string dir = NewDir();
            // Launching with a session id stores the merchant id "m1" in curMcht.txt.
            Start(dir, launch: lp => lp["sessionid"] = "s9", until: () => Config.curMcht == "m1");
            Assert.Equal("m1", File.ReadAllText(dir + "/arconfig/curMcht.txt"));
            // A start with an empty user but a query parameter keeps the stored login and session,
            // so 12 targets load.
            var p = Start(dir, user: "", launch: lp => lp["query"] = "x=1", until: () => Util.uidMap.size() == 12);
            Assert.Equal(("u1001", "s9"), (Config.useruid, Config.sessionid));
            Assert.True(Until(() => p.ui.mask.sprite != null));
            var png = new Texture2D(2, 2);
            png.LoadImage(File.ReadAllBytes(ScannerHarness.Data + "/files/masks/m1.png"));
            // Sprite bounds are measured in units. Multiplying by 100 turns them back into pixels,
            // which matches the mask PNG's width when the sprite uses 100 pixels per unit.
            Assert.Equal(png.width, p.ui.mask.sprite.bounds.size.x * 100, 3);
            // A start with an empty user and no query clears the login.
            Start(dir, user: "", until: () => Util.uidMap.size() == 6);
            Assert.Equal("", Config.useruid);
        }

        [Fact]
        public void A19_HostLaunchSceneIsEnteredInsteadOfScanner()
        {
            // Standard error is captured so the test can check that no OnDestroy error was written
            // while the scene changed.
            var err = new System.IO.StringWriter(); var stderr = System.Console.Error; System.Console.SetError(err);
            // With isMultiScene set and a launch scene named, the scanner hands over to that
            // scene.
            Start(launch: lp => { ChangeScene.isMultiScene = true; CymeRioUnityConnector.LaunchScene = "SampleScene"; });
            Assert.True(Until(() => Config.local_ARData.size() >= 3));
            Run(1f);
            // Standard error is put back before the assertions run.
            System.Console.SetError(stderr);
            // MainAR's objects go in any order: the QR scanner may outlive the AR camera
            Assert.DoesNotContain("OnDestroy", err.ToString());
            Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
            Assert.True(Util.isOtherScene);
            Assert.Null(Object.FindObjectOfType<MainAR>());
            Assert.NotNull(Object.FindObjectOfType<Media>());
            // the AR data that MainAR.Start asked for arrives after MainAR is gone and builds no targets
            Assert.Null(Object.FindObjectOfType<CymeRioImageTargetBehaviour>());
            // its back button finds the SceneMgr kept with the Device object; without MainAR that exits the scanner
            Host.ClickGUI(new Vector2(75, 75));
            Run(0.1f);
            Assert.Equal(1, Host.QuitCount);
            Assert.Contains(CymeRioUnityConnector.Received, m => m.Contains("\"exit\""));
            // Naming MainAR as the launch scene keeps the scanner, and isOtherScene stays false.
            Start(launch: lp => { ChangeScene.isMultiScene = true; CymeRioUnityConnector.LaunchScene = "MainAR"; });
            Run(0.2f);
            Assert.Equal("MainAR", SceneManager.GetActiveScene().name);
            Assert.False(Util.isOtherScene);
            // This lambda sets only LaunchScene. The scanner stays in MainAR and never asks the
            // host for getLaunchScene.
            Start(launch: lp => CymeRioUnityConnector.LaunchScene = "SampleScene");
            Run(0.2f);
            Assert.Equal("MainAR", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(CymeRioUnityConnector.Received, m => m.Contains("getLaunchScene"));
        }
    }
}
