// Scanner jobs A11, A12, A20, A21: asset bundles, scene bundles, the Media and VR video scenes, user actions.
using System.Linq;
using CymeRio;
using EasyAR;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Scanner.ScannerHarness;
using static Tests.Scanner.S2;

namespace Tests.Scanner
{
    public class Scanner2SceneTests
    {
        /// <summary>
        /// Name of the active Unity scene, used to tell MainAR from a loaded bundle scene.
        /// </summary>
        static string Active => SceneManager.GetActiveScene().name;
        static Transform Fix => MainARScene.Parts.fixPoint;
        /// <summary>
        /// Clicks the GUI at screen point (60, 60) and runs 0.2 s; the tests expect this to leave a
        /// bundle scene for MainAR.
        /// </summary>
        static void Back() { Host.ClickGUI(new Vector2(60, 60)); Run(0.2f); }

        [Fact]
        public void A11_AssetBundle()
        {
            Start(until: () => Target(U + "11") != null);
            var t = Found(U + "11", "m11");
            var ab = Res<AAssetBundleResBehaviour>(t);
            var icon = ab.transform.parent;
            Assert.True(IconShown(ab));
            // Normal view is selected before loading so the fix buttons can be tried while the
            // target is still seen.
            Press("normalview_P");
            LoadBundle(t);
            var go = ab.transform.Find("SampleCube");
            // Default bundle placement: raised 0.1 on y, turned 180° about y, half size, and with
            // RotateScaleMove attached.
            Assert.Equal(new Vector3(0, 0.1f, 0), go.localPosition);
            Assert.Equal(Quaternion.Euler(0, 180, 0), go.localRotation);
            Assert.Equal(Vector3.one * 0.5f, go.localScale);
            Assert.NotNull(go.GetComponent<RotateScaleMove>());
            // Once loaded, the bundle's icon sits under fixPoint.
            Assert.Same(Fix, icon.parent);
            // fixclose3d returns the icon to the target, and fix3d pins it again.
            Press("fixclose3d_P");
            Assert.Same(t.transform, icon.parent);
            Press("fix3d_P");
            Assert.Same(Fix, icon.parent);
            Press("fixclose3d_P");
            Press("fastview_P");
            // In fast view, losing the target leaves the object pinned to fixPoint.
            Lost();
            Assert.Same(Fix, icon.parent);
        }

        [Fact]
        public void A11_AssetBundleRules()
        {
            StartOwn();
            // noscalemove takes away the default offset, scale and RotateScaleMove.
            var cube = R("assetbundle", "{base}/files/bundles/samplecube.bundle", "", "{\"noscalemove\":true}", name: "SampleCube");
            // m07 also has a scene bundle, which the scene_P button opens at the end.
            var a = Own("m07", new A { assetbundle = L(cube), unity3d = L(R("unity3d", "{base}/files/bundles/samplescene.bundle", name: "SampleScene")) });
            // The same bundle file with isSlam set, on m08.
            var slam = R("assetbundle", cube.data, "", "{\"isSlam\":true}", name: "SampleCube");
            var b = Own("m08", new A { assetbundle = L(slam) });
            var p = MainARScene.Parts;
            // m09 uses a bundle URL whose load attempt the test only waits to end.
            var gone = Res<AAssetBundleResBehaviour>(Found(Own("m09", new A { assetbundle = L(R("assetbundle", "{base}/files/bundles/none.bundle")) }).rimage.uid, "m09"));
            TapIcon(gone);
            Assert.True(Until(() => !gone.isLoadingResItem));
            Lost();
            Found("77m07", "m07");
            var ab = LoadBundle(a);
            var go = ab.transform.Find("SampleCube");
            // With noscalemove the cube has zero offset, unit scale and no RotateScaleMove, but
            // keeps the 180° turn.
            Assert.Equal(Vector3.zero, go.localPosition);
            Assert.Equal(Quaternion.Euler(0, 180, 0), go.localRotation);
            Assert.Equal(Vector3.one, go.localScale);
            Assert.Null(go.GetComponent<RotateScaleMove>());
            Assert.Same(Fix, ab.transform.parent.parent);
            // The scene button is shown for this target.
            Assert.True(UI.scene_P.gameObject.activeSelf);
            Lost();
            Show("m08");
            var sb = Res<AAssetBundleResBehaviour>(b);
            Assert.True(Until(() => sb.isLoaded));
            // Losing m07 returned its bundle to the target before m08 was shown.
            Assert.Same(a.transform, ab.transform.parent.parent);
            // The isSlam bundle goes under the SLAM scene, the scene tracker runs, the image
            // tracker stops and the slamShow button appears.
            Assert.Same(p.slamScene.transform, sb.transform.parent.parent);
            Assert.True(p.slamSceneTacker.GetComponent<ARSceneTrackerBehaviour>().IsTracking);
            Assert.False(p.tracker.IsTracking);
            Assert.True(UI.slamShow_P.gameObject.activeSelf);
            // Closing returns the SLAM bundle to its target, restarts the image tracker and
            // removes the ARSceneTrackerBehaviour.
            Press("fixclose3d_P");
            Assert.Same(b.transform, sb.transform.parent.parent);
            Assert.True(p.tracker.IsTracking);
            Assert.Null(p.slamSceneTacker.GetComponent<ARSceneTrackerBehaviour>());
            Lost();
            Found("77m07", "m07");
            TapIcon(ab);
            // scene_P loads the scene bundle that sits on the same target.
            Press("scene_P");
            Assert.True(Until(() => Active == "SampleScene"));
        }

        [Fact]
        public void A12_Unity3d()
        {
            Start(until: () => Target(U + "12") != null);
            var u3 = Res<AUnity3dResBehaviour>(Found(U + "12", "m12"));
            TapIcon(u3);
            // The progress UI is visible while the scene bundle loads and hidden once the scene is
            // in.
            Assert.True(UI.progress_P.gameObject.activeSelf);
            Assert.True(Until(() => Active == "SampleScene"));
            // sceneAssetBundle maps the scene name to the cache file the bundle was read from.
            Assert.Equal(Cached(u3.items[0].data), Util.sceneAssetBundle["SampleScene"]);
            var media = Util.findInActiveScene<Media>();
            // Picture scales are checked only after every picture has its texture.
            Assert.True(Until(() => media.pics.All(r => r.materials[0].mainTexture != null)));
            Assert.Equal(new Vector3(1, 2 / 3f, 1), media.pics[0].transform.localScale);
            Assert.Equal(new Vector3(2 / 3f, 1, 1), media.pics[1].transform.localScale);
            Assert.False(UI.progress_P.gameObject.activeSelf);
            // Going back makes MainAR active and unloads SampleScene.
            Back();
            Assert.Equal("MainAR", Active);
            Assert.False(SceneManager.GetSceneByName("SampleScene").isLoaded);
        }

        [Fact]
        public void A12_Unity3dRules()
        {
            StartOwn();
            var t = Own("m07", new A { unity3d = L(R("unity3d", "{base}/files/bundles/samplescene.bundle", name: "SampleScene")) });
            var bad = Own("m08", new A { unity3d = L(R("unity3d", "{base}/files/bundles/samplescene.bundle", name: "Missing")) });
            var u3 = Res<AUnity3dResBehaviour>(Found("77m07", "m07"));
            TapIcon(u3);
            Assert.True(Until(() => Active == "SampleScene"));
            var media = Util.findInActiveScene<Media>();
            Assert.True(media.pics[0].gameObject.activeSelf);
            Back();
            // After the cached bundle file is deleted, the scene still opens again, and no file
            // reappears at that path.
            System.IO.File.Delete(Util.sceneAssetBundle["SampleScene"]);
            TapIcon(u3);
            Assert.True(Until(() => Active == "SampleScene"));
            Assert.False(System.IO.File.Exists(Util.sceneAssetBundle["SampleScene"]));
            Back();
            Lost();
            var m = Res<AUnity3dResBehaviour>(Found("77m08", "m08"));
            // A bundle without the named scene ends its load with MainAR still active.
            TapIcon(m);
            Assert.True(Until(() => !m.isLoadingResItem));
            Assert.Equal("MainAR", Active);
            Lost();
            // A bundle URL whose load attempt ends without opening a scene.
            var gone = Res<AUnity3dResBehaviour>(Found(Own("m09", new A { unity3d = L(R("unity3d", "{base}/files/bundles/none.bundle", name: "None")) }).rimage.uid, "m09"));
            TapIcon(gone);
            Assert.True(Until(() => !gone.isLoadingResItem));
        }

        [Fact]
        public void A20_MediaAndVRVideo()
        {
            StartOwn();
            string v1 = B + "/files/videos/v1.mp4";
            // The Media scene gets its picture and its video from the other resources on the same
            // target.
            var t = Own("m07", new A { unity3d = L(R("unity3d", "{base}/files/bundles/samplescene.bundle", name: "SampleScene")), image = L(R("image", "{base}/files/pictures/p2.png")), video = L(R("video", v1, "", "", "cachefile")) });
            // The vr param sends this video to the VRCubeVideo scene instead of playing it on the
            // target.
            var vr = Own("m08", new A { video = L(R("video", v1, "", "{\"vr\":{\"type\":\"360\"}}", "cachefile")) });
            var u3 = Res<AUnity3dResBehaviour>(Found("77m07", "m07"));
            TapIcon(u3);
            Assert.True(Until(() => Active == "SampleScene"));
            var media = Util.findInActiveScene<Media>();
            // On the first visit the player streams the server URL, and the second picture slot is
            // hidden.
            Assert.Equal(v1, media.player.m_VideoPath);
            Assert.False(media.pics[1].gameObject.activeSelf);
            Assert.True(Until(() => media.tv.localScale.x != 1 && media.pics[0].materials[0].mainTexture != null));
            var info = media.player.Info;
            // The tv x scale is width / (height × prefabVideoWidthHeightRate), checked to 4
            // decimals. For example, a 640×480 video with a rate of 1.6 gives 640 / 768 ≈ 0.8333.
            Assert.Equal(info.GetVideoWidth() / (info.GetVideoHeight() * media.prefabVideoWidthHeightRate), media.tv.localScale.x, 4);
            Assert.Equal(new Vector3(2 / 3f, 1, 1), media.pics[0].transform.localScale);
            // The first visit fills the cache within 15 s.
            Assert.True(Until(() => Util.fileCacheExist(v1, 1, 720), 15));
            Back();
            TapIcon(u3);
            Assert.True(Until(() => Active == "SampleScene"));
            media = Util.findInActiveScene<Media>();
            Assert.Equal("file:///" + Cached(v1), media.player.m_VideoPath);
            Assert.NotNull(media.pics[0].materials[0].mainTexture);
            Back();
            Lost();
            System.IO.File.Delete(Cached(v1));
            TapIcon(Res<AVideoResBehaviour>(Found("77m08", "m08")));
            Assert.True(Until(() => Active == "VRCubeVideo"));
            var player = Util.findInActiveScene<VRVideoSceneMgr>().player;
            Assert.Equal(v1, player.m_VideoPath);
            Assert.True(Until(() => Util.fileCacheExist(v1, 1, 720), 15));
            Back();
            Assert.Equal("MainAR", Active);
            TapIcon(Res<AVideoResBehaviour>(vr));
            Assert.True(Until(() => Active == "VRCubeVideo"));
            Assert.Equal("file:///" + Cached(v1), Util.findInActiveScene<VRVideoSceneMgr>().player.m_VideoPath);
        }
    }
}
