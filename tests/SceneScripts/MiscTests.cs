/*
 * Exercises a mixed set of scene components with xUnit: each test builds objects and components in
 * code, steps frames through Host, then asserts on transforms, animator parameters, textures,
 * opened links, spawned children or parsed fields. Gray and Ramp subclass the two image effects
 * only to expose their material as Mat for inspection. The particle tests share ParticleScene,
 * which registers four prefabs with ParticleUtil and returns a model at z 5, and Param, which
 * wraps a fragment into the particle JSON. The UniWebViewMessage test needs no scene and parses a
 * string directly.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.SceneScripts
{
    class Gray : GrayscaleEffect { public Material Mat => material; }
    class Ramp : ColorCorrectionEffect { public Material Mat => material; }

    public class MiscTests
    {
        [Fact]
        public void AdapterJoystickSwitchesResolutionWhenTheScreenTurns()
        {
            S.Reset();
            var ui = S.Go("Canvas"); var sc = ui.AddComponent<CanvasScaler>(); ui.AddComponent<AdapterJoystick>();
            Host.Frame();
            // Landscape 1920x1080 is expected to give a 1334x750 reference resolution and portrait
            // the swapped 750x1334, so the scaler follows orientation rather than keeping one
            // value.
            Host.SetScreen(1920, 1080); Host.Frame();
            Assert.Equal(new Vector2(1334, 750), sc.referenceResolution);
            Host.SetScreen(1080, 1920); Host.Frame();
            Assert.Equal(new Vector2(750, 1334), sc.referenceResolution);
        }

        [Fact]
        public void AddGyroAddsAGyroControllerThatFollowsTheGyro()
        {
            S.Reset();
            var cam = S.Cam(); S.Go("Gyro").AddComponent<AddGyro>().add = true;
            // Two frames are stepped before checking; with the starting attitude the camera is
            // expected to look straight down at (0, -1, 0), and after the new attitude it looks
            // along +Z.
            Host.Frame(); Host.Frame();
            Assert.NotNull(cam.GetComponent<GyroController>());
            S.Near(new Vector3(0, -1, 0), cam.transform.forward);
            Host.SetGyroAttitude(new Quaternion(0.7071068f, 0, 0, 0.7071068f)); Host.Frame();
            S.Near(Vector3.forward, cam.transform.forward);
        }

        [Fact]
        public void AddGyroEnablesOrDisablesAnExistingController()
        {
            S.Reset();
            var cam = S.Cam(); var g = cam.gameObject.AddComponent<GyroController>(); g.enabled = false;
            // add = true must enable the existing disabled controller without adding a second one,
            // which Assert.Single checks; a fresh AddGyro left at its default add value then
            // disables it.
            S.Go("On").AddComponent<AddGyro>().add = true; Host.Frame();
            Assert.True(g.enabled);
            Assert.Single(cam.GetComponents<GyroController>());
            S.Go("Off").AddComponent<AddGyro>(); Host.Frame();
            Assert.False(g.enabled);
        }

        [Fact]
        public void AnimParamControlsToggleAndTriggerInListedStates()
        {
            S.Reset();
            Animator door = S.Go("Door").AddComponent<Animator>(), lamp = S.Go("Lamp").AddComponent<Animator>();
            lamp.SetBool("on", true);
            var ctl = S.Go("Ctl").AddComponent<AnimParamBoolControl>();
            ctl.anims = new[] { new AnimParamBoolControl.AnimateParam { anim = door, paramName = "open" }, new AnimParamBoolControl.AnimateParam { anim = lamp, paramName = "on" } };
            // toggleBool flips every listed parameter: door's open goes from false to true and
            // lamp's on, preset to true, goes to false.
            var btn = S.Go("Btn").AddComponent<Button>(); btn.onClick.AddListener(ctl.toggleBool);
            Host.Frame(); btn.onClick.Invoke();
            Assert.True(door.GetBool("open") && !lamp.GetBool("on"));
            var hero = S.Go("Hero").AddComponent<Animator>(); var tc = hero.gameObject.AddComponent<AnimParamTriggerControl>();
            tc.anim = hero; tc.triggerName = "jump"; tc.triggerStateNames = new[] { "idle", "walk" };
            // The trigger fires only while the animator is in one of triggerStateNames: in run
            // nothing is set, in walk jump reads true.
            hero.Play("run"); hero.gameObject.SendMessage("trigger");
            Assert.False(hero.GetBool("jump"));
            hero.Play("walk"); hero.gameObject.SendMessage("trigger");
            Assert.True(hero.GetBool("jump"));
        }

        [Fact]
        public void ImageEffectsBlitThroughTheirMaterial()
        {
            S.Reset();
            var cam = S.Cam(); cam.targetTexture = new RenderTexture(4, 4, 0);
            // The target starts pure red so the final pixel read can show that the effects changed
            // it.
            var red = new Texture2D(1, 1); red.SetPixel(0, 0, new Color(1, 0, 0, 1)); Graphics.Blit(red, cam.targetTexture);
            var ramp = new Texture2D(4, 1);
            var g = cam.gameObject.AddComponent<Gray>(); g.shader = Shader.Find("Hidden/Grayscale Effect"); g.textureRamp = ramp;
            var c = cam.gameObject.AddComponent<Ramp>(); c.shader = Shader.Find("Hidden/Color Correction Effect"); c.textureRamp = ramp;
            // This third effect gets no shader, and the test expects it to end the frame disabled
            // while the two with shaders stay enabled.
            var off = cam.gameObject.AddComponent<Ramp>();
            Host.Frame();
            Assert.False(off.enabled);
            Assert.True(g.enabled && c.enabled);
            // Both materials must carry the shared ramp as _RampTex, and the grayscale material
            // must use the assigned shader.
            foreach (var m in new[] { g.Mat, c.Mat }) Assert.Same(ramp, m.GetTexture("_RampTex"));
            Assert.Same(g.shader, g.Mat.shader);
            // ReadPixels reads from RenderTexture.active, so the camera target is made active for
            // the read and reset to null afterwards.
            RenderTexture.active = cam.targetTexture;
            var read = new Texture2D(1, 1); read.ReadPixels(new Rect(0, 0, 1, 1), 0, 0);
            RenderTexture.active = null;
            Assert.NotEqual(new Color(1, 0, 0, 1), read.GetPixel(0, 0));
        }

        [Fact]
        public void GetUrlOpensItsUrlOnce()
        {
            S.Reset();
            var g = S.Go("Link").AddComponent<GetUrl>(); g.Url = "http://127.0.0.1:9/page?id=1";
            Host.Frame();
            // A frame with Openurl false opens nothing.
            Assert.Empty(Host.OpenedURLs);
            // Once the flag is set, the link is expected to be opened exactly once across the run
            // and the flag cleared, so it does not reopen on later frames.
            g.Openurl = true; Host.Run(0.2f, 0.1f);
            Assert.Equal(new[] { g.Url }, Host.OpenedURLs);
            Assert.False(g.Openurl);
        }

        [Fact]
        public void GetlookatPlacesTheEdgeArrow()
        {
            S.Reset();
            var cam = S.Cam(); var target = S.Go("Target", 10, 0, 10);
            var arrow = S.Go("Arrow", 0, 0, 0, S.Go("Canvas").transform); var img = arrow.AddComponent<Image>();
            var rt = (RectTransform)arrow.transform;
            var gl = cam.gameObject.AddComponent<Getlookat>(); gl.self = cam.gameObject; gl.obj = target; gl._img = rt;
            // 1080x1920: a = 490, b = 910
            Host.Frame();
            // The target at (10, 0, 10) lies 45 degrees to the right, so the arrow sits at (490,
            // 490) rotated to -45 and stays visible.
            S.Near(new Vector3(490, 490, 0), rt.localPosition, 0.1f);
            S.Angle(-45, rt.eulerAngles.z);
            Assert.True(img.enabled);
            // Straight ahead at (0, 0, 10), the arrow goes to the top edge at (0, 910) and the
            // image is hidden.
            target.transform.position = new Vector3(0, 0, 10); Host.Frame();
            S.Near(new Vector3(0, 910, 0), rt.localPosition, 0.1f);
            Assert.False(img.enabled);
            // Behind the camera at (-2, 0, -10), the arrow goes to the bottom edge with x = -2 /
            // 10 * 910 = -182, and its angle is 180 - atan(2 / 10) in degrees, about 168.69.
            target.transform.position = new Vector3(-2, 0, -10); Host.Frame();
            S.Near(new Vector3(-182, -910, 0), rt.localPosition, 0.1f);
            S.Angle(168.69f, rt.eulerAngles.z);
            Assert.True(img.enabled);
            // With ImgShowType.椭圆 the arrow lies on the ellipse with semi-axes 490 and 910; at 45
            // degrees x equals y, so both come to about 431.4, that is 1 / sqrt(1/490² + 1/910²).
            gl.show_type = ImgShowType.椭圆; target.transform.position = new Vector3(10, 0, 10); Host.Frame();
            Vector3 p = rt.localPosition;
            Assert.Equal(1, p.x * p.x / (490 * 490) + p.y * p.y / (910 * 910), 3);
            Assert.Equal(p.x, p.y, 2);
        }

        static ParticleSystem Fx(string name, float y = 0)
        {
            // The local y set here is what the Star clone keeps when the JSON gives no position,
            // as CreatePraticleDefaultsAndRefusals checks with y = 1.
            var go = Host.Prefab(new GameObject(name)); go.transform.localPosition = new Vector3(0, y, 0);
            return go.AddComponent<ParticleSystem>();
        }

        static GameObject ParticleScene()
        {
            S.Reset();
            var pu = S.Go("ParticleUtil").AddComponent<ParticleUtil>();
            // The tests expect id 2 to spawn Flower and id 3 to spawn Star.
            pu.DropPrefab = Fx("Drop"); pu.FlowerPrefab = Fx("Flower"); pu.StarPrefab = Fx("Star", 1); pu.FireflyPrefab = Fx("Firefly");
            return S.Go("Model", 0, 0, 5);
        }

        /// <summary>
        /// Single quotes keep the JSON fragments readable and are turned into double quotes here;
        /// hasparticle is written as true, which the refusal test flips with Replace.
        /// </summary>
        static string Param(string p) { return ("{'particle':{'hasparticle':true," + p + "}}").Replace('\'', '"'); }

        [Fact]
        public void CreatePraticlePlacesTheParticleAndRemovesItAfterItsDuration()
        {
            var model = ParticleScene();
            string once = Param("'showmode':'once','from':'asset','id':2,'newpos':true,'duration':1,'position':{'x':1,'y':2,'z':3},'rotation':{'x':0,'y':90,'z':0},'scale':{'x':2,'y':2,'z':2}");
            // Once mode with id 2 puts a Flower clone under the model with the given local
            // position, a scale of 2 and a 90-degree Y rotation.
            ParticleUtil.createPraticle("ruid-once", model, once);
            Transform fx = model.transform.Find("Flower(Clone)");
            S.Near(new Vector3(1, 2, 3), fx.localPosition);
            S.Near(Vector3.one * 2, fx.localScale);
            S.Angle(90, fx.localEulerAngles.y);
            // With duration 1, the clone is gone after 1.2 s of frames.
            Host.Run(1.2f, 0.1f);
            Assert.Equal(0, model.transform.childCount);
            // A second once call with the same ruid spawns nothing, while always mode with that
            // ruid spawns again.
            ParticleUtil.createPraticle("ruid-once", model, once);
            Assert.Equal(0, model.transform.childCount);
            ParticleUtil.createPraticle("ruid-once", model, once.Replace("once", "always"));
            Assert.Equal(1, model.transform.childCount);
        }

        [Fact]
        public void CreatePraticleDefaultsAndRefusals()
        {
            var model = ParticleScene();
            // Each of these three is refused, namely an empty ruid, hasparticle false and from
            // url, so none of them adds a child.
            ParticleUtil.createPraticle("", model, Param("'showmode':'always','from':'asset','id':3"));
            ParticleUtil.createPraticle("ruid-off", model, Param("'showmode':'always','from':'asset','id':3").Replace("true", "false"));
            ParticleUtil.createPraticle("ruid-url", model, Param("'showmode':'always','from':'url','id':3"));
            Assert.Equal(0, model.transform.childCount);
            ParticleUtil.createPraticle("ruid-def", model, Param("'showmode':'always','from':'asset','id':3"));
            // Without position data, the Star clone keeps its prefab local position (0, 1, 0).
            S.Near(new Vector3(0, 1, 0), model.transform.Find("Star(Clone)").localPosition);
            // With no duration given, the clone survives 4.8 s and is gone by 5.2 s.
            Host.Run(4.8f, 0.1f);
            Assert.Equal(1, model.transform.childCount);
            Host.Run(0.4f, 0.1f);
            Assert.Equal(0, model.transform.childCount);
        }

        [Fact]
        public void ResetActiveRestartsItsObjectsAndRaisesTheFlag()
        {
            S.Reset();
            var obj = S.Go("Anim"); var p = obj.AddComponent<Probe>();
            // A null entry sits in ActiveObj, so the reset has to get past it without failing.
            var ra = S.Go("Reset").AddComponent<ResetActive>(); ra.ActiveObj = new List<GameObject> { obj, null };
            var btn = S.Go("Btn").AddComponent<Button>(); btn.onClick.AddListener(ra.OnClickResetGame);
            Host.Frame();
            // The static instance points at this component after its first frame.
            Assert.Same(ra, ResetActive.instance);
            btn.onClick.Invoke();
            // enables counts 2, the first activation plus the restart from OnClickResetGame, and
            // the object ends active with ResetGame raised.
            Assert.Equal(2, p.enables);
            Assert.True(obj.activeSelf && ra.ResetGame);
            // After ResetGame is cleared by hand, OffActive leaves the object inactive and the
            // flag still false.
            ra.ResetGame = false; ra.OffActive();
            Assert.False(obj.activeSelf || ra.ResetGame);
        }

        [Fact]
        public void MyaEventCallsARepeatedListenerOnce()
        {
            S.Reset();
            var m = S.Go("mya").AddComponent<mya>();
            Host.Frame();
            int other = 0; m.mygo.AddListener(() => other++);
            // Console output is captured to look for the "gogo" lines, and the finally block
            // restores the old writer so later tests still print.
            var log = new StringWriter(); var old = System.Console.Out; System.Console.SetOut(log);
            try { Host.ClickGUI(new Vector2(50, 20)); Host.Frame(); }
            finally { System.Console.SetOut(old); }
            // Only "gogo 1" appears, so the repeated listener runs a single time, and the extra
            // listener added here also runs once.
            Assert.Contains("gogo 1", log.ToString());
            Assert.DoesNotContain("gogo 2", log.ToString());
            Assert.Equal(1, other);
        }

        [Fact]
        public void UniWebViewMessageParsesSchemePathAndArgs()
        {
            // The duplicated a keeps its last value 2, %20 decodes to a space, the bare c with no
            // = is dropped, and k=v=w keeps only v.
            var m = new UniWebViewMessage("uniwebview://close/?a=1&b=x%20y&c&a=2&k=v=w");
            Assert.Equal("uniwebview", m.scheme);
            Assert.Equal("close", m.path);
            Assert.Equal(new Dictionary<string, string> { ["a"] = "2", ["b"] = "x y", ["k"] = "v" }, m.args);
            var bad = new UniWebViewMessage("close?a=1");
            Assert.Null(bad.scheme);
            Assert.Null(bad.args);
        }
    }
}
