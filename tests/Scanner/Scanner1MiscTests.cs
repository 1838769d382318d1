// Scanner jobs A22 (SlamActive) and A23 (HashMap).
using System.Collections.Generic;
using System.IO;
using EasyAR;
using UnityEngine;
using Xunit;

namespace Tests.Scanner
{
    public class Scanner1MiscTests
    {
        [Fact]
        public void A22_SlamStartAndStopButtonsSwitchTrackers()
        {
            // Only the camera device is kept from the harness, to check later that the scene
            // tracker is bound to the same device.
            var cam = ScannerHarness.Start().cameraDevice;
            var slam = Object.FindObjectOfType<SlamActive>();
            Host.Frame(0.05f);
            // Start is clicked by screen position rather than by label: at the horizontal centre,
            // 45 pixels inside the screen height.
            Host.ClickGUI(new Vector2(Screen.width / 2, Screen.height - 45));
            Host.Frame(0.05f);
            // The tracker component is held in st because Stop removes it from the object, yet the
            // test still checks that it stopped tracking.
            var st = slam.slamTracker.GetComponent<ARSceneTrackerBehaviour>();
            Assert.True(st.IsTracking);
            Assert.Same(cam, st.Device);
            Assert.False(slam.qrScanner.IsScanning || slam.imgTracker.IsTracking);
            // While SLAM runs, the first child of the SLAM scene sits one unit below its parent.
            Assert.Equal(new Vector3(0, -1, 0), slam.slamScene.transform.GetChild(0).localPosition);
            Host.Frame(0.05f);
            Assert.Contains("Stop", Host.GUIText);
            Host.ClickGUI("Stop");
            Host.Frame(0.05f);
            Assert.Null(slam.slamTracker.GetComponent<ARSceneTrackerBehaviour>());
            Assert.False(st.IsTracking);
            // After Stop, QR scanning and image tracking resume and all children of the SLAM scene
            // are removed.
            Assert.True(slam.qrScanner.IsScanning && slam.imgTracker.IsTracking && slam.slamScene.transform.childCount == 0);
            Host.Frame(0.05f);
            Assert.Contains("Start", Host.GUIText);
        }

        [Fact]
        public void A23_HashMapGetPutLoopAndNullKey()
        {
            Host.Reset();
            var m = new HashMap<string>();
            m.put("1", "a1");
            m.put("3", "a3");
            // Putting an existing key replaces its value, so "1" ends as "b1" in the loop check
            // below.
            m.put("1", "b1");
            Assert.Equal("abc", m.getOrSetInit("2", k => "abc"));
            // The factory only runs when the key is absent. Here "2" already holds "abc", so "def"
            // is never stored.
            Assert.Equal("abc", m.getOrSetInit("2", k => "def"));
            m.put(null, "n");
            Assert.Equal("n", m.get(null));
            Assert.Equal(3, m.size());
            Assert.Null(m.get("9"));
            var seen = new List<string>();
            int n = 0;
            // The loop callback gets an index that must count 0, 1, 2, ... in call order. Entry
            // order itself is not fixed, which is why seen is sorted before comparing.
            m.loop((i, k, v) => { Assert.Equal(n++, i); seen.Add((k ?? "null") + "=" + v); });
            seen.Sort();
            Assert.Equal(new[] { "1=b1", "2=abc", "3=a3", "null=n" }, seen);
            // remove returns true only while the key is present, so a second remove of the same
            // key returns false.
            Assert.True(m.remove(null));
            Assert.False(m.remove(null));
            Assert.False(m.Contains(null));
        }

        [Fact]
        public void HashMapSavesAndLoadsNestedValuesAndFailsOnBadInput()
        {
            Host.Reset();
            var m = new HashMap<List<string>>();
            m.put("-1", new List<string> { "a", "b" });
            // NewDir gives a fresh path, and ".db" turns it into a file name for the save.
            string f = ScannerHarness.NewDir() + ".db";
            Assert.True(m.saveToFile(f));
            Assert.True(HashMap<List<string>>.loadFromFile(f, out var back));
            Assert.Equal(new[] { "a", "b" }, back.get("-1"));
            // A missing file makes loading fail and sets the out value to null rather than leaving
            // the earlier map.
            Assert.False(HashMap<List<string>>.loadFromFile(f + ".none", out back));
            Assert.Null(back);
            // Malformed text also fails and gives null.
            Assert.False(HashMap<List<string>>.toMap("{not json", out back));
            Assert.Null(back);
        }
    }
}
