// Scanner jobs A3, A14: a marker found and lost, the AR dialog.
using System.IO;
using System.Linq;
using com.elletor.cymerio.arshowlib;
using CymeRio;
using EasyAR;
using UnityEngine;
using Xunit;
using static Tests.Scanner.ScannerHarness;

namespace Tests.Scanner
{
    public class Scanner1TrackTests
    {
        /// <summary>
        /// The uid of the target that marker m05 shows, which has a "text" child.
        /// </summary>
        const string Text = "1612138000000000105";

        [Fact]
        public void A3_FoundShowsTargetTellsHostAndReportsReadLostHidesIt()
        {
            var p = Start(until: () => Util.uidMap.size() == 12);
            Run(0.2f);
            var t = Target(Text);
            Show("m05");
            Run(0.2f);
            // Once found, the target is active and flagged as found, its text sprite is drawn, and
            // the scan line is hidden.
            Assert.True(t.gameObject.activeSelf && t.isImageFound);
            Assert.True(t.transform.Find("text").GetComponent<SpriteRenderer>().enabled);
            Assert.False(p.ui.scanLine_P.gameObject.activeSelf);
            Assert.Contains(CymeRioUnityConnector.Received, m => m.Contains("targetFound") && m.Contains(Text));
            // Finding a target posts a read to the server, which adds a line to userread.jsonl
            // with the target uid and the user.
            Assert.True(Until(() => File.Exists(Svr.StateDir + "/userread.jsonl")));
            Run(0.2f);
            string read = File.ReadAllText(Svr.StateDir + "/userread.jsonl");
            Assert.Contains("\"ruid\":\"" + Text + "\"", read);
            Assert.Contains("\"useruid\":\"u1001\"", read);
            ARHost.ShowNothing();
            // 1.1 s after the marker is lost, the target is hidden and the scan line is back.
            Run(1.1f);
            Assert.False(t.gameObject.activeSelf);
            Assert.True(p.ui.scanLine_P.gameObject.activeSelf);
        }

        static bool Told(string uid) => CymeRioUnityConnector.Received.Any(m => m.Contains("targetFound") && m.Contains(uid));

        [Fact]
        public void FastModeDropsAGlimpseAndAShortLoss()
        {
            Start(until: () => Util.uidMap.size() == 12);
            Run(0.2f);
            var t = Target("1612138000000000106");
            Assert.Equal(FoundMode.fast, t.foundmode);
            Show("m06");
            // Timeline in fast mode: a 0.3 s glimpse followed by 0.5 s of nothing neither shows
            // the target nor tells the host.
            Run(0.3f);
            ARHost.ShowNothing();
            Run(0.5f);
            Assert.False(t.gameObject.activeSelf || Told("1612138000000000106"));
            Show("m06");
            // Shown for 0.6 s, the target becomes active and the host is told.
            Run(0.6f);
            Assert.True(t.gameObject.activeSelf && Told("1612138000000000106"));
            ARHost.ShowNothing();
            Run(0.1f);
            Show("m06");
            // A 0.1 s loss does not hide the target, but a 0.3 s loss does.
            Run(0.3f);
            Assert.True(t.gameObject.activeSelf);
            ARHost.ShowNothing();
            Run(0.3f);
            Assert.False(t.gameObject.activeSelf);
        }

        [Fact]
        public void LateUpdateAveragesPoseOverWindowAcrossZero()
        {
            Start(until: () => Util.uidMap.size() == 12);
            Run(0.2f);
            var t = Target(Text);
            Show("m05");
            Run(1.2f);
            Assert.True(t.hasZhuni);
            // The averaging queue is cleared, so the trace starts from the first pose set below.
            t.dampingAvgCount = 2;
            t.q.Clear();
            // Each expected value is the mean of the last three poses set, with 350° counted as
            // -10°. For example, frame 2 gives (-10 + 10 + 10) / 3 = 10/3 and (0.3 + 0.1 + 0.1) /
            // 3 = 0.5/3, and frame 1 gives (-10 + 10) / 2 = 0 and 0.2.
            float[] xs = { 350, 10, 10, 10 }, ys = { 0.3f, 0.1f, 0.1f, 0.1f };
            var got = new Vector4[4];
            for (int i = 0; i < 4; i++)
            {
                t.transform.localEulerAngles = new Vector3(xs[i], 0, 0);
                t.transform.localPosition = new Vector3(0, ys[i], 0);
                Host.Frame(0.05f);
                float x = t.transform.localEulerAngles.x;
                // Unity reports Euler angles in [0, 360), so anything above 180 is shifted down to
                // compare around zero.
                got[i] = new Vector4(x > 180 ? x - 360 : x, 0, 0, t.transform.localPosition.y);
            }
            // Angles are rounded to 3 places, and FloatEq also allows a 1e-3 difference.
            Assert.Equal(new[] { -10f, 0f, 10f / 3, 10f }, got.Select(v => (float)System.Math.Round(v.x, 3)).ToArray(), new FloatEq());
            Assert.Equal(new[] { 0.3f, 0.2f, 0.5f / 3, 0.1f }, got.Select(v => v.w).ToArray(), new FloatEq());
        }

        [Fact]
        public void A14_LaunchRuidOpensDialogCopyWithMarkerImageAndCloseHidesIt()
        {
            const string Map = "1612138000000000108";
            // A ruid launch opens the dialog straight away. The wait ends once the dialog's image
            // plane exists and its renderer is enabled.
            var p = Start(user: "", ruid: Map, until: () => p0() != null && p0().GetComponent<MeshRenderer>().enabled);
            var copy = p.center.GetChild(0).GetComponent<CymeRioImageTargetBehaviour>();
            Assert.True(UIButtonMgr.isInDialogMode && copy.gameObject.activeInHierarchy && Target(Map).isQRCodeFound);
            // Only the dialog copy is shown. The target itself stays inactive, while its QR-found
            // flag is set.
            Assert.False(Target(Map).gameObject.activeSelf);
            Texture tex = p0().GetComponent<MeshRenderer>().material.mainTexture;
            var png = new Texture2D(2, 2);
            png.LoadImage(File.ReadAllBytes(Marker("m08")));
            // The plane's texture has the marker image's size, so the marker picture is what the
            // plane displays.
            Assert.Equal((png.width, png.height), (tex.width, tex.height));
            Assert.True(copy.transform.Find("map").GetComponent<SpriteRenderer>().enabled);
            Run(1.1f);
            Press("dialogclose_P");
            Run(0.5f);
            // Closing clears dialog mode and the QR-found flag, removes the copy, hides the close
            // button and leaves no close handlers.
            Assert.False(UIButtonMgr.isInDialogMode || Target(Map).isQRCodeFound);
            Assert.Equal(0, p.center.childCount);
            Assert.False(p.ui.dialogclose_P.gameObject.activeSelf);
            Assert.Null(CloseHandlers());
        }

        /// <summary>
        /// Returns the dialog copy's image plane, or null while center has no children.
        /// </summary>
        static Transform p0() => MainARScene.Parts.center.childCount == 0 ? null : MainARScene.Parts.center.GetChild(0).Find("dialogImgPlane(Clone)");

        class FloatEq : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float a, float b) => System.Math.Abs(a - b) < 1e-3;
            /// <summary>
            /// Every float hashes to 0, so only Equals decides equality, with a tolerance of 1e-3.
            /// </summary>
            public int GetHashCode(float f) => 0;
        }
    }
}
