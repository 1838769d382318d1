// Scanner jobs A15 (UIButtonMgr), A16 (host messages), A17 (debug panel).
using System.IO;
using System.Linq;
using com.elletor.cymerio.arshowlib;
using CymeRio;
using EasyAR;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Scanner.ScannerHarness;

namespace Tests.Scanner
{
    public class Scanner1UITests
    {
        /// <summary>
        /// Checks activeSelf, so a control counts as on even when a parent is inactive.
        /// </summary>
        static bool On(Component c) => c.gameObject.activeSelf;

        [Fact]
        public void A15_OrientationViewModeCameraScreenshotAndBack()
        {
            var p = Start(until: () => Util.uidMap.size() == 12);
            var ui = p.ui;
            // A landscape screen shows the _L canvas, and a portrait screen shows the _P canvas.
            Host.SetScreen(1920, 1080);
            Host.Frame(0.05f);
            Assert.True(On(ui.cav_L) && !On(ui.cav_P));
            Host.SetScreen(1080, 1920);
            Host.Frame(0.05f);
            Assert.True(On(ui.cav_P) && !On(ui.cav_L));
            // The normal-view and fast-view buttons toggle Config.isFastView, and only the button
            // for the other mode is shown.
            Press("normalview_P");
            Assert.True(Config.isFastView && On(ui.fastview_P) && !On(ui.normalview_P));
            Press("fastview_P");
            Assert.True(!Config.isFastView && On(ui.normalview_P) && !On(ui.fastview_P));
            // Each press of camerareverse switches between the front and back cameras.
            Press("camerareverse_P");
            Assert.Equal(CameraDeviceBaseBehaviour.DeviceType.Front, p.cameraDevice.CameraDeviceType);
            Press("camerareverse_P");
            Assert.Equal(CameraDeviceBaseBehaviour.DeviceType.Back, p.cameraDevice.CameraDeviceType);
            int you = 0;
            // The one-time handler runs on the you_P press. setZuoYouActive(true) first makes that
            // button visible.
            UIButtonMgr.addEventOnceOnYouClick(() => you++);
            ui.setZuoYouActive(true);
            Press("you_P");
            Assert.Equal(1, you);
            Assert.True(p.cameraDevice.IsCapturing);
            // Taking a picture plays the shutter sound. One frame later exactly one SX-*.png
            // exists, starting with the PNG signature bytes.
            Press("pic_P");
            Assert.True(ui.picaudio.isPlaying);
            Host.Frame(0.05f);
            string shot = Directory.GetFiles(Application.persistentDataPath + "/screenshots", "SX-*.png").Single();
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(shot).Take(4));
            Assert.Contains(CymeRioUnityConnector.Received, m => m.Contains("updateMediaLib"));
            Assert.Equal("截图已保存", ui.hint_P.text);
            Press("back_P");
            Assert.True(Config.exiting);
            Assert.Equal(1, Host.QuitCount);
            Assert.Contains("exit", CymeRioUnityConnector.Received.Last());
            // Back sets exiting, quits once, tells the host "exit" and saves all three databases.
            foreach (string f in new[] { "allardata.db", "userread.db", "config.db" })
                Assert.True(File.Exists(Application.persistentDataPath + "/arconfig/" + f), f);
        }

        [Fact]
        public void RecordingCountsDownStopsByButtonOrAtMaxTime()
        {
            var p = Start(until: () => Util.uidMap.size() == 12);
            var ui = p.ui;
            Assert.True(On(ui.startrec_P));
            Press("startrec_P");
            Host.Frame(0.05f);
            Assert.True(ui.recing && p.recorder.IsRecording && On(ui.stoprec_P) && !On(ui.startrec_P));
            // The counter starts at 30 and shows 29 after 1.05 s.
            Assert.Equal("30", ui.reccounter_P.text);
            Run(1.05f);
            Assert.Equal("29", ui.reccounter_P.text);
            Assert.True(p.recorder.FrameCount > 10);
            Press("stoprec_P");
            Assert.True(!ui.recing && !p.recorder.IsRecording && On(ui.startrec_P) && !On(ui.stoprec_P));
            Run(1f);
            // With a 2 s limit, recording is still running at 1.5 s and has stopped by 2.5 s, with
            // the counter hidden.
            ui.maxrectimesecound = 2;
            Press("startrec_P");
            Run(1.5f);
            Assert.True(ui.recing);
            Run(1f);
            Assert.True(!ui.recing && !p.recorder.IsRecording && !On(ui.reccounter_P));
        }

        [Fact]
        public void QualitySelectorSetsCurPAndItsSprite()
        {
            var p = Start(until: () => Util.uidMap.size() == 12);
            var ui = p.ui;
            Run(0.2f);
            Show("m03");
            Run(0.2f);
            Vector3 icon = Camera.main.WorldToScreenPoint(Target("1612138000000000103").transform.Find("video").position);
            // Clicks the video icon at its screen position to open the player and the quality
            // button.
            Host.Click(new Vector2(icon.x, icon.y));
            Assert.True(Until(() => On(ui.p_P)));
            Press("p_P");
            Assert.True(On(ui.p240_P) && On(ui.p720_P));
            // Before any choice, the 480 sprite is shown.
            Assert.Same(ui.p480, ui.piamg_P.sprite);
            Press("p240_P");
            // 240 maps to curP 0, and 720 maps to 2. Choosing an option hides the option buttons,
            // and the landscape image gets the same sprite.
            Assert.Equal(0, Util.curP);
            Assert.Same(ui.p240, ui.piamg_P.sprite);
            Assert.False(On(ui.p240_P));
            Press("p_P");
            Press("p720_P");
            Assert.Equal(2, Util.curP);
            Assert.Same(ui.p720, ui.piamg_L.sprite);
        }

        [Fact]
        public void A16_HostMessagesReachDeviceAndScripts()
        {
            var p = Start(launch: lp => lp["isdebug"] = true, until: () => Util.uidMap.size() == 12);
            // Host messages sent to the device are drawn in the debug GUI.
            ToDevice("debugInfo", "mem 42MB");
            Host.Frame(0.05f);
            Assert.Contains("mem 42MB", Host.GUIText);
            Util.isPlayVideoFullScreen = true;
            ToDevice("playvideoend");
            // The full-screen flag is cleared between 0.9 and 1.1 s after playvideoend.
            Run(0.9f);
            Assert.True(Util.isPlayVideoFullScreen);
            Run(0.2f);
            Assert.False(Util.isPlayVideoFullScreen);
            // FromHost calls the named method on the named object with the data as its argument.
            FromHost(new InvokingData { obj = "UIButtonMgr", method = "setCommonProgressText", data = "42%" });
            Assert.Equal("42%", p.ui.progress_L.text);
            Util.enterScene(null, "SampleScene", null, (s, f) => { });
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "SampleScene"));
            // Removing the loaded scene leaves only MainAR.
            FromHost(new InvokingData { obj = "SceneMgr", method = "removeScene", data = "SampleScene" });
            Assert.True(Until(() => SceneManager.sceneCount == 1));
            Assert.Equal("MainAR", SceneManager.GetActiveScene().name);
            // A message with a callback gets a JSON reply that carries the same callback and the
            // return data.
            FromHost(new InvokingData { script = "Device", obj = "Device", method = "mockAndroidReturn", data = "{\"action\":\"getLaunchParam\"}", callback = "cb7" });
            var back = JsonMapper.ToObject(CymeRioUnityConnector.Received.Last());
            Assert.Equal("cb7", (string)back["callback"]);
            Assert.Contains("launchParam", (string)back["returnData"]);
            FromHost(new InvokingData { script = "UIButtonMgr", obj = "UIButtonMgr", method = "checkScanLine", callback = "cb8" });
            Assert.Contains("cb8", CymeRioUnityConnector.Received.Last());
            ToDevice("GC");
            // A second exit changes nothing: it causes one quit and one exit message in total.
            ToDevice("exit");
            ToDevice("exit");
            Assert.True(Config.exiting);
            Assert.Equal(1, Host.QuitCount);
            Assert.Single(CymeRioUnityConnector.Received, m => m.Contains("\"exit\""));
        }

        [Fact]
        public void A17_DebugPanelShowsFpsLogAndReportsClearsAndSaves()
        {
            var p = Start(launch: lp => lp["isdebug"] = true, until: () => Util.uidMap.size() == 12);
            Run(1f);
            // The expected 20.00 is 1 / 0.05, matching a 0.05 s frame step.
            Assert.Contains("FPS:20.00", Host.GUIText);
            Assert.Contains(Host.GUIText, t => t.StartsWith("Model:") && t.Contains("useruid=u1001"));
            Assert.Contains(Host.GUIText, t => t.Contains("load AR Count:6"));
            // The log ends with 1503 characters plus whatever logText appends.
            Util.logText(new string('x', 1500) + "END");
            Host.ClickGUI("报告错误");
            Run(0.1f);
            // The report button is hidden right after a report and is shown again 10.5 s later.
            Assert.DoesNotContain("报告错误", Host.GUIText);
            Assert.True(Until(() => p.ui.hint_P.text == "报告完成"));
            var report = JsonMapper.ToObject(File.ReadAllText(Svr.StateDir + "/reporterror.jsonl"))["data"];
            // The report keeps only the last 1000 characters of the log, so it ends with "END" and
            // a newline.
            Assert.Equal(1000, ((string)report["loginfo"]).Length);
            Assert.EndsWith("END\n", (string)report["loginfo"]);
            Assert.StartsWith("Model:", (string)report["deviceinfo"]);
            Run(10.5f);
            Assert.Contains("报告错误", Host.GUIText);
            Host.ClickGUI("清空信息");
            Host.Frame(0.05f);
            // Clearing the log empties Util.logger.
            Assert.Equal(0, Util.logger.Length);
            Host.ClickGUI("保存数据");
            Host.Frame(0.05f);
            Assert.True(File.Exists(Application.persistentDataPath + "/arconfig/allardata.db"));
            Assert.Equal("保存完毕", p.ui.hint_P.text);
        }

        [Fact]
        public void HintWithoutUIButtonMgrIsDrawnForItsTimeAndALaterOneKeepsTheTimer()
        {
            Host.Reset();
            ResetStatics();
            // Without a UIButtonMgr, hints are drawn through the GUI.
            Util.init();
            Util.hint("first", 1);
            Host.Frame(0.05f);
            Assert.Contains("first", Host.GUIText);
            Run(0.5f);
            Util.hint("second", 5);
            Host.Frame(0.05f);
            Assert.Contains("second", Host.GUIText);
            Run(0.5f);
            // The second hint disappears about 1.1 s after the first one, not 5 s after it was
            // set, so its own time does not restart the 1 s timer.
            Assert.DoesNotContain("second", Host.GUIText);
        }
    }
}
