// Scanner job A13 (QR codes) and A14 opened by a QR code.
using System.IO;
using System.Linq;
using com.elletor.cymerio.arshowlib;
using CymeRio;
using EasyAR;
using UnityEngine;
using Xunit;
using static Tests.Scanner.ScannerHarness;
using static Tests.Scanner.S2;

namespace Tests.Scanner
{
    public class Scanner1QRTests
    {
        [Fact]
        public void A13_ScanUrlLoadsARDataOpensOidUrlAndSetsServer()
        {
            // An empty user starts without a login. The wait ends once uidMap holds 6 entries,
            // against 12 for a logged-in start.
            Start(user: "", until: () => Util.uidMap.size() == 6);
            Qr("{base}/show/app/scan/qr?u=1612138000000000108&o=o1&s=s1");
            Assert.True(Until(() => Target("1612138000000000108") != null && Web != null && Util.server != null));
            // The o parameter picks the page under /files/pages that the web view opens.
            Assert.Equal(Svr.BaseUrl + "/files/pages/o1.html", Web.url);
            Assert.Equal("srv2", Util.server.uid);
            // Without a login, reads are stored under the "-1" key, the same key A18 checks after
            // a restart.
            Assert.Contains("1612138000000000108", Config.local_userRead.get("-1"));
            Assert.Equal("成功识别资源", MainARScene.Parts.ui.hint_P.text);
        }

        [Fact]
        public void OtherUidLoadsItsARDataOnceOnly()
        {
            Start(user: "", until: () => Util.uidMap.size() == 6);
            Qr("{base}/show/app/scan/qr?u=1612130000000000700&showSvrBase=http://127.0.0.1:9");
            // The uid in the code is not the uid of the target that appears. loadedMap records the
            // scanned uid.
            Assert.True(Until(() => Target("1612138000000000107") != null));
            Assert.True(Util.loadedMap.Contains("1612130000000000700"));
            // Waiting 3 s takes the second scan past the repeat window, so it is refused by the
            // loadedMap check, as the log line shows, and not by timing.
            Run(3);
            Qr("{base}/show/app/scan/qr?u=1612130000000000700");
            Assert.Contains("QR loadedMap Contains uid:1612130000000000700", Util.logger.ToString());
        }

        [Fact]
        public void FailedPostDoesNotBlockLaterCodes()
        {
            Start(user: "", until: () => Util.uidMap.size() == 6);
            // Disposing the server makes the scan's post fail.
            Svr.Dispose();
            Qr("{base}/show/app/scan/qr?u=1612138000000000108");
            // 3.1 s is just past the 3 s window during which another code would be ignored.
            Run(3.1f);
            Assert.Null(Target("1612138000000000108"));
            // A plain http code is still handled after the failed post, as the "QR url http" log
            // line shows.
            Qr("{base}/files/pages/web.html");
            Assert.Contains("QR url http :", Util.logger.ToString());
        }

        [Fact]
        public void AddFriendNeedsALoginAndPostsThePair()
        {
            var p = Start(user: "", until: () => Util.uidMap.size() == 6);
            // An f parameter asks to add a friend. Without a login it only sets the hint text.
            Qr("{base}/show/app/scan/qr?f=u2002");
            Assert.Equal("登录后才能操作", p.ui.hint_P.text);
            // Starting again with the default user logs in, which gives 12 uids.
            p = Start(until: () => Util.uidMap.size() == 12);
            Qr("{base}/show/app/scan/qr?f=u2002");
            Assert.True(Until(() => p.ui.hint_P.text == "添加成功!"));
            // The server's friends.jsonl line holds both the friend id and the logged-in user.
            string line = File.ReadAllText(Svr.StateDir + "/friends.jsonl");
            Assert.Contains("\"f\":\"u2002\"", line);
            Assert.Contains("\"useruid\":\"u1001\"", line);
        }

        [Fact]
        public void SecondTextWithin3sIgnoredHttpTextOpensWebViewWithUserAndBlocksScansUntilClosed()
        {
            Start(until: () => Util.uidMap.size() == 12);
            Qr("WIFI:T:WPA;S:x;;");
            // This arrives within 3 s of the WIFI text, so it is ignored and no web view opens.
            Qr("{base}/files/pages/web.html");
            Assert.Empty(UniWebView.OpenViews);
            MNDialog.Answer(MNDialogResult.NO);
            Run(3.1f);
            Qr("{base}/files/pages/web.html");
            // The logged-in user's uid is appended as a useruid query parameter.
            Assert.Equal(Svr.BaseUrl + "/files/pages/web.html?useruid=u1001", Web.url);
            Run(3.1f);
            Qr("{base}/files/pages/url.html");
            // A code scanned while a web view is open is ignored, so only one view stays open.
            Assert.Single(UniWebView.OpenViews);
            UniWebView.CloseAll();
            Run(3.1f);
            // Once all views are closed and 3 s have passed, scanning opens pages again.
            Qr("{base}/files/pages/url.html");
            Assert.EndsWith("url.html?useruid=u1001", Web.url);
        }

        [Fact]
        public void WifiTextIsParsedForTheConnectDialog()
        {
            Start(until: () => Util.uidMap.size() == 12);
            // A WIFI text with type, SSID and a quoted password.
            Qr("WIFI:T:WPA;S:ShopWifi;P:\"12345678\";;");
            // Answering YES sends the host a connectWifi message that carries the SSID, password
            // and type.
            Assert.True(MNDialog.Answer(MNDialogResult.YES));
            string m = CymeRioUnityConnector.Received.Last();
            Assert.Contains("connectWifi", m);
            Assert.Contains("ShopWifi", m);
            Assert.Contains("12345678", m);
            Assert.Contains("WPA", m);
            Run(3.1f);
            Qr("WIFI:T:WPA;S:x;;");
            // A second WIFI text 3.1 s later opens a new dialog, which is answered NO here.
            Assert.True(MNDialog.Answer(MNDialogResult.NO));
        }

        [Fact]
        public void A14_QrOfKnownUidOpensDialogUnlessTheMarkerWasSeen()
        {
            var p = Start(until: () => Util.uidMap.size() == 12);
            Run(0.2f);
            // Marker m05 is shown and then hidden, so its uid counts as seen before its QR code is
            // scanned.
            Show("m05");
            Run(0.2f);
            ARHost.ShowNothing();
            Qr("{base}/show/app/scan/qr?u=1612138000000000105");
            Run(3.2f);
            // The QR code of the marker already seen opens no dialog.
            Assert.False(UIButtonMgr.isInDialogMode);
            Qr("{base}/show/app/scan/qr?u=1612138000000000104");
            Run(3.2f);
            // The unseen uid opens the dialog.
            Assert.True(UIButtonMgr.isInDialogMode);
            // The dialog copy is instantiated under center, so it gets Unity's "(Clone)" suffix.
            Assert.Equal("1612138000000000104(Clone)", p.center.GetChild(0).name);
            Run(1.1f);
            // Tapping the web resource icon of the copy opens a web view.
            TapIcon(p.center.GetChild(0).GetComponentInChildren<AWebResBehaviour>(true));
            Assert.True(Until(() => Web != null));
            UniWebView.CloseAll();
            Press("dialogclose_P");
            Run(0.5f);
            Assert.False(UIButtonMgr.isInDialogMode);
            // Closing the dialog leaves no close handlers registered.
            Assert.Null(CloseHandlers());
        }
    }
}
