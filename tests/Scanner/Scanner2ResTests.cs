// Scanner jobs A4-A10 (image, audio, video, web, map, url, tel, text, ardata) on the sample data and on own markers.
using System.Collections.Generic;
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
    /// <summary>
    /// Shorthand helpers that the Scanner2 test classes pull in with `using static`. The `=&gt;`
    /// members are evaluated again on each access, so they always read the scanner state of the
    /// current frame.
    /// </summary>
    public static class S2
    {
        /// <summary>
        /// Uid prefix of the sample targets. The tests append two digits that match the marker they
        /// show, so U + "01" is checked with marker m01 and U + "04" with m04.
        /// </summary>
        public const string U = "16121380000000001";

        /// <summary>
        /// Read through Svr on each access because Start disposes the server and creates a new one
        /// for every test, so a stored URL would point at the previous server.
        /// </summary>
        public static string B => Svr.BaseUrl;
        public static UIButtonMgr UI => MainARScene.Parts.ui;
        /// <summary>
        /// The most recently opened web view, or null when none is open; tests use Assert.Null(Web)
        /// to check that an action opened no page.
        /// </summary>
        public static UniWebView Web => UniWebView.OpenViews.LastOrDefault();
        /// <summary>
        /// Passing true makes Unity include inactive children, so a resource behaviour is found
        /// even while its target object is switched off before the marker is seen.
        /// </summary>
        public static T Res<T>(CymeRioImageTargetBehaviour t) => t.GetComponentInChildren<T>(true);
        public static T Res<T>(string uid) => Res<T>(Target(uid));
        /// <summary>
        /// A resource behaviour sits under an icon object, and the icon is visible when that
        /// parent's SpriteRenderer is enabled.
        /// </summary>
        public static bool IconShown(Component res) => res.transform.parent.GetComponent<SpriteRenderer>().enabled;
        /// <summary>
        /// Parses every message the connector has sent to the host as JSON and returns the last one
        /// with the given action, or null when there is none; callers then read its "data" field.
        /// </summary>
        public static LitJson.JsonData HostMsg(string action) => CymeRioUnityConnector.Received.Select(LitJson.JsonMapper.ToObject).LastOrDefault(j => (string)j["action"] == action);
        /// <summary>
        /// Local file path under which Util caches the given URL; tests compare resource paths and
        /// injected JavaScript against it, and copy files there to fill the cache in advance.
        /// </summary>
        public static string Cached(string url) => Util.getLocalCachedFilePath(url, 1);

        /// <summary>
        /// Converts a world point to a screen point and clicks there, then runs 0.2 s (four 0.05 s
        /// frames) so the click is handled before the caller asserts.
        /// </summary>
        public static void Tap(Vector3 world)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            Host.Click(new Vector2(p.x, p.y));
            Run(0.2f);
        }
        /// <summary>
        /// Taps the icon's own position, which is the parent of the resource behaviour.
        /// </summary>
        public static void TapIcon(Component res) => Tap(res.transform.parent.position);

        /// <summary>
        /// Shows the marker image and fails the test if the target is not found and active within
        /// Until's 10 s limit. The extra 0.6 s (twelve frames) lets autoplay and other on-found
        /// behaviour run before the caller checks anything.
        /// </summary>
        public static CymeRioImageTargetBehaviour Found(string uid, string marker)
        {
            Show(marker);
            Assert.True(Until(() => Target(uid).isImageFound && Target(uid).gameObject.activeSelf));
            Run(0.6f);
            return Target(uid);
        }

        /// <summary>
        /// Takes every image away from the camera and gives the lost handlers 0.5 s to run.
        /// </summary>
        public static void Lost() { ARHost.ShowNothing(); Run(0.5f); }

        /// <summary>
        /// Builds one resource. "{base}" is replaced only in data, not in param, so a param that
        /// needs the server URL must be replaced by the caller. For example, R("image",
        /// "{base}/files/pictures/p1.png") gives data B + "/files/pictures/p1.png", name "image",
        /// getBy "bycache", expireHours 720 and version 1.
        /// </summary>
        public static Res R(string type, string data, string action = "", string param = "", string getBy = "bycache", string name = null) =>
            new Res { type = type, data = data.Replace("{base}", B), action = action, param = param, getBy = getBy, name = name ?? type, expireHours = 720, version = 1 };
        public static List<Res> L(params Res[] r) => r.ToList();

        // own marker data (m07..m12 are free when no user is logged in), loaded as a getARData reply is
        public static CymeRioImageTargetBehaviour Own(string marker, A a)
        {
            // Own targets get the uid "77" + marker, so m07 becomes "77m07", and later Found calls
            // use that string.
            string uid = "77" + marker;
            var r = new RImage { url = B + "/files/markers/" + marker + ".png", version = 1, expireHours = 720, uid = uid, name = marker };
            // The image URL points at the same marker PNG that Show puts in front of the camera,
            // so the new target can be recognised.
            Util.mainar.initARData(uid, new ARData { ar = new List<AR> { new AR { rimage = r, a = a } } });
            // Waits until initARData has registered the uid in uidMap; the test fails if that
            // takes longer than 10 s.
            Assert.True(Until(() => Target(uid) != null));
            return Target(uid);
        }

        public static AAssetBundleResBehaviour LoadBundle(CymeRioImageTargetBehaviour t)
        {
            // Tapping the icon starts the bundle download, and the helper then waits until the
            // behaviour reports it is loaded.
            var ab = Res<AAssetBundleResBehaviour>(t);
            TapIcon(ab);
            Assert.True(Until(() => ab.isLoaded));
            return ab;
        }

        /// <summary>
        /// An empty user leaves m07..m12 free for Own. The method waits until at least six targets
        /// are in uidMap so the sample data has arrived before own data is added.
        /// </summary>
        public static void StartOwn() => Start(user: "", until: () => Util.uidMap.size() >= 6);
    }

    public class Scanner2ResTests
    {
        [Fact]
        public void A4_Image()
        {
            // Waiting for the uid before showing the marker lets Res find the image behaviour
            // while the target is still inactive.
            Start(until: () => Target(U + "01") != null);
            var img = Res<AImageResBehaviour>(U + "01");
            // This renderer draws the picture; it stays disabled until the icon is tapped.
            var r = img.GetComponent<MeshRenderer>();
            Found(U + "01", "m01");
            Assert.True(IconShown(img));
            TapIcon(img);
            Assert.True(Until(() => r.enabled, dt: 0.005f));
            Assert.False(IconShown(img));
            // The scale depends on the current page's picture. Page 2 gives (-2/3, 1, -1), so the
            // x and z magnitudes swap between the two pages.
            Assert.Equal(new Vector3(-1, 1, -2 / 3f), img.transform.localScale);
            // "1/2" means the first of two image items is shown.
            Assert.Equal("1/2", UI.page_P.text);
            Press("next_P");
            // A texture height of 96 identifies page 2's picture as loaded.
            Assert.True(Until(() => r.material.mainTexture.height == 96));
            Assert.Equal(new Vector3(-2 / 3f, 1, -1), img.transform.localScale);
            Assert.Equal("2/2", UI.page_P.text);
            // On the last page the next button cannot be pressed.
            Assert.False(UI.next_P.interactable);
            Press("fullscreen_P");
            // The full-screen page is ready only after the app has queued its JavaScript, so the
            // test waits for both the view and a script.
            Assert.True(Until(() => Web != null && Web.JavaScripts.Count > 0));
            Assert.Equal(B + "/files/book/1/index.html?rid=" + U + "01", Web.url);
            // The first script is a setData call that carries the local cache paths of the book's
            // audio and pictures, not their server URLs.
            string js = Web.JavaScripts[0];
            Assert.StartsWith("setData(", js);
            foreach (string f in new[] { "audio/a1.wav", "pictures/p1.png", "pictures/p2.png" })
                Assert.Contains(Cached(B + "/files/" + f), js);
        }

        [Fact]
        public void A4_ImageNavigationAndLost()
        {
            Start(until: () => Target(U + "01") != null);
            var img = Res<AImageResBehaviour>(U + "01");
            var r = img.GetComponent<MeshRenderer>();
            Found(U + "01", "m01");
            TapIcon(img);
            Assert.True(Until(() => r.enabled));
            // With no input for 3.2 s the viewer moves to page 2 by itself.
            Run(3.2f);
            Assert.Equal("2/2", UI.page_P.text);
            Assert.True(Until(() => r.material.mainTexture.height == 96));
            Press("pre_P");
            Assert.Equal("1/2", UI.page_P.text);
            // Going back shows the very texture instance that textureMgr holds for item 0, not a
            // newly loaded copy.
            Assert.Same(Util.textureMgr.getTexture(img.items[0].data, 1), r.material.mainTexture);
            // Pressing at x 500, moving to x 400 and releasing, each over its own frames, is a
            // leftward 100-pixel swipe that moves from page 1 to page 2.
            Host.SetMousePosition(new Vector2(500, 900)); Host.SetMouseButton(0, true); Run(0.1f);
            Host.SetMousePosition(new Vector2(400, 900)); Run(0.1f);
            Host.SetMouseButton(0, false); Run(0.1f);
            Assert.Equal("2/2", UI.page_P.text);
            // A tap at this point on the target plane opens web.html with the target uid as rid.
            Tap(new Vector3(-0.25f, 0, 0.35f));
            Assert.True(Until(() => Web != null));
            Assert.Equal(B + "/files/pages/web.html?rid=" + U + "01", Web.url);
            UniWebView.CloseAll();
            // Losing the target while the picture is shown opens the full-screen book and hides
            // the page buttons.
            Lost();
            Assert.True(Until(() => Web != null));
            Assert.StartsWith(B + "/files/book/1/index.html", Web.url);
            Assert.False(UI.next_P.gameObject.activeSelf);
        }

        [Fact]
        public void A4_ImageParams()
        {
            StartOwn();
            string p1 = "{base}/files/pictures/p1.png";
            // Autoplay image whose param asks for a particle effect shown once.
            var auto = Own("m07", new A { image = L(R("image", p1, "autoplay", "{\"particle\":{\"hasparticle\":true,\"showmode\":\"once\",\"from\":\"asset\",\"id\":3}}")) });
            // The param contains "{base}", which R does not replace, so it is replaced here.
            Own("m08", new A { image = L(R("image", p1, "", "{\"autofullscreen\":true,\"fullscreenaction\":\"openurl\",\"openurldata\":{\"url\":\"{base}/files/pages/url.html\"}}".Replace("{base}", B))) });
            var notrack = Own("m09", new A { image = L(R("image", p1, "", "{\"notrack\":true}")) });
            // Show is used instead of Found because autoplay acts at the moment of recognition;
            // the finer dt catches that moment.
            Show("m07");
            var img = Res<AImageResBehaviour>(auto);
            Assert.True(Until(() => auto.isImageFound, dt: 0.01f));
            // The particle param creates a StarPrefab clone under the image.
            Assert.NotNull(img.transform.Find("StarPrefab(Clone)"));
            Assert.True(Until(() => img.GetComponent<MeshRenderer>().enabled));
            // In normal view, losing the target opens no web view, unlike the book opened in
            // A4_ImageNavigationAndLost. Fast view is selected again afterwards.
            Press("normalview_P");
            Lost();
            Assert.Null(Web);
            Press("fastview_P");
            Show("m08");
            // autofullscreen with openurl opens url.html as soon as m08 is seen, with rid 77m08.
            Assert.True(Until(() => Web != null));
            Assert.Equal(B + "/files/pages/url.html?rid=77m08", Web.url);
            UniWebView.CloseAll();
            Lost();
            Show("m09");
            // With notrack the target is not reported as found; instead a copy of it appears under
            // the center part in dialog mode.
            Assert.True(Until(() => UIButtonMgr.isInDialogMode));
            Assert.Equal("77m09", MainARScene.Parts.center.GetChild(0).GetComponent<CymeRioImageTargetBehaviour>().rimage.uid);
            Assert.False(notrack.isImageFound);
        }

        [Fact]
        public void A5_Audio()
        {
            Start(until: () => Target(U + "02") != null);
            var au = Res<AAudioResBehaviour>(U + "02");
            var t = Found(U + "02", "m02");
            // Autoplay audio starts on recognition without a tap.
            Assert.True(Until(() => au.music != null && au.music.isPlaying));
            Assert.Equal("100%", au.transform.parent.GetComponentInChildren<TextMesh>().text);
            var icon = au.transform.parent;
            // Losing the target while audio plays in fast view moves the audio to fixPoint and
            // keeps it playing.
            Lost();
            Assert.Same(MainARScene.Parts.fixPoint, au.transform.parent);
            Assert.True(au.music.isPlaying);
            // Closing the fixed audio returns it to its icon and stops it.
            Press("fixcloseaudio_P");
            Assert.Same(icon, au.transform.parent);
            Assert.False(au.music.isPlaying);
        }

        [Fact]
        public void A5_AudioRules()
        {
            Start(until: () => Target(U + "02") != null);
            var au = Res<AAudioResBehaviour>(U + "02");
            var icon = au.transform.parent;
            // In normal view, losing the target stops the audio and leaves it under its icon.
            Press("normalview_P");
            Found(U + "02", "m02");
            Assert.True(Until(() => au.isLoaded));
            var clip = au.clip;
            Lost();
            Assert.Same(icon, au.transform.parent);
            Assert.False(au.music.isPlaying);
            // A second recognition plays the same clip object again without reloading it.
            Found(U + "02", "m02");
            Assert.True(au.music.isPlaying);
            Assert.Same(clip, au.clip);
            // fixaudio pins the audio to fixPoint by hand, and it keeps playing after the target
            // is lost.
            Press("fixaudio_P");
            Assert.Same(MainARScene.Parts.fixPoint, au.transform.parent);
            Lost();
            Assert.True(au.music.isPlaying);
            Assert.Same(MainARScene.Parts.fixPoint, au.transform.parent);
            Press("fixcloseaudio_P");
            // Puts the defaults back before the second target is used.
            Press("fastview_P");
            var a1 = Res<AAudioResBehaviour>(U + "01");
            Found(U + "01", "m01");
            string good = a1.items[0].data;
            // Points the item at another URL and waits until that load attempt ends.
            a1.items[0].data = B + "/files/audio/none.wav";
            TapIcon(a1);
            Assert.True(Until(() => !a1.isLoadingResItem));
            // Restoring the URL and tapping again still loads and plays, so the earlier attempt
            // does not block a retry.
            a1.items[0].data = good;
            TapIcon(a1);
            Assert.True(Until(() => a1.isLoaded && a1.music.isPlaying));
            Lost();
            // In fast view, losing this target returns the audio under the object named "audio"
            // and stops it.
            Assert.Equal("audio", a1.transform.parent.name);
            Assert.False(a1.music.isPlaying);
        }

        [Fact]
        public void A6_Video()
        {
            Start(until: () => Target(U + "03") != null);
            var v = Res<AVideoResBehaviour>(U + "03");
            Found(U + "03", "m03");
            Assert.True(IconShown(v));
            // Tapping plays the server URL at once, hides the icon and adds a FlowerPrefab clone.
            TapIcon(v);
            string url = B + "/files/videos/v1.mp4";
            Assert.Equal(url, v.Path);
            Assert.True(v.IsPlaying);
            Assert.False(IconShown(v));
            Assert.NotNull(v.transform.Find("FlowerPrefab(Clone)"));
            // Playback also fills the file cache for the video; the test waits for the cached
            // file.
            Assert.True(Until(() => Util.fileCacheExist(url, 1, 720)));
            // Losing the target during playback opens a dialog holding an active copy of the
            // target under the center part.
            Lost();
            Assert.True(Until(() => UIButtonMgr.isInDialogMode));
            var copy = MainARScene.Parts.center.GetChild(0);
            Assert.Equal(U + "03", copy.GetComponent<CymeRioImageTargetBehaviour>().rimage.uid);
            Assert.True(copy.gameObject.activeInHierarchy);
            // No playVideo message goes to the host in this case.
            Assert.Null(HostMsg("playVideo"));
            Run(1.1f);
            // stderr is redirected for the dialog close so that any exception the close writes can
            // be checked. It is restored before the assertions so a failure prints normally.
            var err = new System.IO.StringWriter(); var stderr = System.Console.Error; System.Console.SetError(err);
            Press("dialogclose_P");
            Run(0.5f);
            System.Console.SetError(stderr);
            Assert.DoesNotContain("Exception", err.ToString());
            Assert.False(UIButtonMgr.isInDialogMode);
            // Closing the dialog leaves dialog mode and removes the copy from the center part.
            Assert.Equal(0, MainARScene.Parts.center.childCount);
        }

        [Fact]
        public void A6_VideoQualityCacheAndFullScreen()
        {
            StartOwn();
            // q has no quality suffix. The app appends one per quality: .f20.mp4 by default and
            // .f30.mp4 after choosing 720p. f10 is the variant placed in the cache below.
            string q = "{base}/files/videos/qcloud/clip", f10 = B + "/files/videos/qcloud/clip.f10.mp4";
            // The same clip is set up three ways: nocache on m07, the default bycache on m08, and
            // a plain autoplay video on m09.
            var noc = Own("m07", new A { video = L(R("video", q, "", "", "nocache")) });
            var cac = Own("m08", new A { video = L(R("video", q)) });
            var auto = Res<AVideoResBehaviour>(Own("m09", new A { video = L(R("video", B + "/files/videos/v1.mp4", "autoplay")) }));
            var v = Res<AVideoResBehaviour>(noc);
            Found(noc.rimage.uid, "m07");
            TapIcon(v);
            Assert.Equal(B + "/files/videos/qcloud/clip.f20.mp4", v.Path);
            // p_P opens the quality choice, and p720_P switches to the f30 file while playback
            // continues.
            Press("p_P");
            Press("p720_P");
            Assert.Equal(B + "/files/videos/qcloud/clip.f30.mp4", v.Path);
            Assert.True(v.IsPlaying);
            // Normal view keeps the lost target from starting full-screen playback; fast view is
            // then restored.
            Press("normalview_P");
            Lost();
            Press("fastview_P");
            // Copies the f10 file to its cache path in advance.
            System.IO.File.Copy(System.IO.Path.Combine(ScannerHarness.Data, "files/videos/qcloud/clip.f10.mp4"), Cached(f10));
            var c = Res<AVideoResBehaviour>(cac);
            Found(cac.rimage.uid, "m08");
            TapIcon(c);
            // After the tap, Util.curP is 0 and the bycache target plays the pre-cached f10 copy.
            Assert.Equal(0, Util.curP);
            Assert.Equal(Cached(f10), c.Path);
            Assert.True(c.IsPlaying);
            // Losing the target in fast view while it plays sends playVideo with the cached path
            // and sets the full-screen flag.
            Lost();
            Assert.Equal(Cached(f10), (string)HostMsg("playVideo")["data"]);
            Assert.True(Util.isPlayVideoFullScreen);
            Found("77m09", "m09");
            // While full-screen playback is on, the autoplay video on m09 does not start.
            Assert.Null(auto.Path);
            Lost();
            // The host reports the end of playback; 1.1 s later the flag is clear and autoplay
            // works again.
            ToDevice("playvideoend");
            Run(1.1f);
            Assert.False(Util.isPlayVideoFullScreen);
            Found("77m09", "m09");
            Assert.True(auto.IsPlaying);
        }

        [Fact]
        public void A7_WebMapUrl()
        {
            Start(until: () => Target(U + "04") != null && Target(U + "09") != null);
            var w = Found(U + "04", "m04");
            // The web icon shows and no page opens on recognition; the page opens only when the
            // target is lost.
            Assert.True(IconShown(Res<AWebResBehaviour>(w)));
            Assert.Null(Web);
            Lost();
            // The test waits for the page text as well, since the view exists before its content
            // loads.
            Assert.True(Until(() => Web != null && Web.PageText != null));
            Assert.Equal(B + "/files/pages/web.html?rid=" + U + "04", Web.url);
            Assert.Contains("Web page", Web.PageText);
            UniWebView.CloseAll();
            var m = Found(U + "08", "m08");
            TapIcon(Res<AMapResBehaviour>(m));
            // Web is read right after the tap with no wait.
            Assert.Equal(B + "/files/pages/map.html?rid=" + U + "08", Web.url);
            UniWebView.CloseAll();
            Lost();
            var u = Res<AUrlResBehaviour>(Found(U + "09", "m09"));
            Assert.True(IconShown(u));
            TapIcon(u);
            // Tapping the url resource opens no UniWebView.
            Assert.Null(Web);
        }

        [Fact]
        public void A7_WebRules()
        {
            StartOwn();
            // m07 has a web resource plus autoplay audio; m08 has an autoplay web resource.
            var t = Own("m07", new A { web = L(R("web", "{base}/files/pages/web.html")), audio = L(R("audio", "{base}/files/audio/a1.wav", "autoplay")) });
            Own("m08", new A { web = L(R("web", "{base}/files/pages/url.html", "autoplay")) });
            var au = Res<AAudioResBehaviour>(t);
            Found("77m07", "m07");
            Assert.True(Until(() => au.isLoaded && au.music.isPlaying));
            TapIcon(Res<AWebResBehaviour>(t));
            // Opening the web page pauses the running audio.
            Assert.False(au.music.isPlaying);
            Assert.Equal(B + "/files/pages/web.html?rid=77m07", Web.url);
            UniWebView.CloseAll();
            Lost();
            // After the page is closed, losing the target opens no page, and the audio stays under
            // its icon on the target.
            Assert.Null(Web);
            Assert.Same(t.transform, au.transform.parent.parent);
            // An autoplay web resource opens its page on recognition.
            Found("77m08", "m08");
            Assert.Equal(B + "/files/pages/url.html?rid=77m08", Web.url);
        }

        [Fact]
        public void A8_Tel()
        {
            Start(until: () => Target(U + "10") != null);
            TapIcon(Res<ATelResBehaviour>(Found(U + "10", "m10")));
            // The tel icon sends a "tel" message whose data is the number from the resource.
            Assert.Equal("4001234567", (string)HostMsg("tel")["data"]);
        }

        [Fact]
        public void A9_Text()
        {
            Start(until: () => Target(U + "05") != null);
            TapIcon(Res<ATextResBehaviour>(Found(U + "05", "m05")));
            // The text resource is shown in the hint label.
            Assert.Equal("这是文字资源 (text marker)", UI.hint_P.text);
            Assert.True(UI.hint_P.gameObject.activeInHierarchy);
            // After 3.1 s the hint text has been cleared.
            Run(3.1f);
            Assert.Equal("", UI.hint_P.text);
        }

        [Fact]
        public void A10_ARData()
        {
            StartOwn();
            string linked = "1612130000000000700";
            // Before m06 is recognised, target U + "07" is not registered.
            Assert.Null(Target(U + "07"));
            int vib = Host.Vibrations + 1;
            // The first recognition shows the hint and vibrates once.
            Found(U + "06", "m06");
            Assert.Equal("成功识别资源", UI.hint_P.text);
            Assert.Equal(vib, Host.Vibrations);
            // After recognition, U + "07" gets registered and this uid appears in loadedMap.
            Assert.True(Until(() => Target(U + "07") != null));
            Assert.True(Util.loadedMap.Contains(linked));
            Lost();
            // A second recognition after the hint has cleared shows no hint and adds no vibration.
            Run(3.1f);
            Found(U + "06", "m06");
            Assert.Equal("", UI.hint_P.text);
            Assert.Equal(vib, Host.Vibrations);
        }
    }
}
