// The start (example/): builds the MainAR scene and the scenes the app enters in code, with the project's own classes, as the scene files would.
using System;
using System.Reflection;
using CymeRio;
using EasyAR;
using Lean;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainARParts
{
    public MainAR mainAR;
    public UIButtonMgr ui;
    public CameraDeviceBehaviour cameraDevice;
    public ImageTrackerBehaviour tracker;
    public CymeRioBarCodeBehaviour qrScanner;
    public RecorderBehaviour recorder;
    public DeviceConnector deviceConnector;
    public GameObject allARdata, slamScene, slamSceneTacker;
    public Transform center, fixPoint;
}

public static class MainARScene
{
    public static MainARParts Parts;

    // Registers MainAR, SampleScene, VRCubeVideo, ChangeScene and the SampleCube prefab, loads MainAR and runs its first frame (Awake, Start).
    public static MainARParts Build()
    {
        RegisterScenes();
        SceneManager.LoadScene("MainAR");
        Host.Frame();
        return Parts;
    }

    public static void RegisterScenes()
    {
        Host.RegisterScene("MainAR", () => Parts = Create());
        Host.RegisterScene("SampleScene", SampleScene);
        Host.RegisterScene("VRCubeVideo", () =>
        {
            var mgr = new GameObject("VRVideoSceneMgr").AddComponent<VRVideoSceneMgr>();
            mgr.player = new GameObject("MediaPlayer").AddComponent<MediaPlayer>();
            new GameObject("Back").AddComponent<Back2Scene>();
        });
        Host.RegisterScene("ChangeScene", () => new GameObject("ChangeScene").AddComponent<ChangeScene>());
        Host.RegisterAsset("SampleCube", SampleCube);
    }

    // the prefab of the sample bundle: the user-action slots the server fills (text, sprite, animator, toggle 1 and 2), shaken to ask
    static GameObject SampleCube()
    {
        var cube = new GameObject("SampleCube");
        var user = cube.AddComponent<UserController>();
        user.assetbunleName = "SampleCube";
        user.sprites = new[] { BlankSprite("sprite0", 4), BlankSprite("sprite1", 4), BlankSprite("sprite2", 4) };
        for (int i = 1; i <= 2; i++)
        {
            var text = Child("text" + i, cube.transform).gameObject;
            text.AddComponent<MeshRenderer>();
            typeof(UserController).GetField("text" + i).SetValue(user, text.AddComponent<TextMesh>());
            typeof(UserController).GetField("sprite" + i).SetValue(user, Child("sprite" + i, cube.transform).gameObject.AddComponent<SpriteRenderer>());
            typeof(UserController).GetField("anim" + i).SetValue(user, Child("anim" + i, cube.transform).gameObject.AddComponent<Animator>());
            typeof(UserController).GetField("actUnAct" + i).SetValue(user, Child("toggle" + i, cube.transform).gameObject);
        }
        user.actUnAct1.SetActive(false);
        cube.AddComponent<ShakeObject>().userctrler = user;
        return cube;
    }

    // the scene of the sample bundle: Media fills two pictures and a video screen
    static void SampleScene()
    {
        var media = new GameObject("Media").AddComponent<Media>();
        media.pics = new Renderer[2];
        for (int i = 0; i < 2; i++) media.pics[i] = Renderer(Child("pic" + i, media.transform), "picmaterial");
        media.tv = Renderer(Child("tv", media.transform), "videomaterial").transform;
        media.player = Child("MediaPlayer", media.transform).gameObject.AddComponent<MediaPlayer>();
        media.player.Events.AddListener(media.OnMediaPlayerEvent);
        new GameObject("Back").AddComponent<Back2Scene>();
    }

    static MainARParts Create()
    {
        var p = new MainARParts();
        // the AR camera looks down at the targets, which lie in the xz plane at the origin
        var cam = new GameObject("ARCamera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 2, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        cam.AddComponent<Camera>();
        var postProcess = cam.AddComponent<PostProcess>();
        cam.AddComponent<ARCameraBehaviour>();
        p.center = Child("center", cam.transform, new Vector3(0, 0, 1.5f));
        p.fixPoint = Child("fixPoint", cam.transform, new Vector3(0, 0, 1.5f));
        p.fixPoint.localRotation = Quaternion.Euler(-90, 0, 0);
        p.cameraDevice = new GameObject("CameraDevice").AddComponent<CameraDeviceBehaviour>();
        p.tracker = new GameObject("ImageTracker").AddComponent<ImageTrackerBehaviour>();
        p.qrScanner = new GameObject("BarCodeScanner").AddComponent<CymeRioBarCodeBehaviour>();
        p.recorder = new GameObject("Recorder").AddComponent<RecorderBehaviour>();
        new GameObject("LeanTouch").AddComponent<LeanTouch>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var particles = new GameObject("ParticleUtil").AddComponent<ParticleUtil>();
        foreach (FieldInfo f in typeof(ParticleUtil).GetFields())
            f.SetValue(particles, Host.Prefab(new GameObject(f.Name)).AddComponent<ParticleSystem>());
        p.allARdata = new GameObject("allARdata");
        p.slamScene = new GameObject("slamScene");
        p.slamSceneTacker = new GameObject("slamSceneTacker");

        var dev = new GameObject("Device") { tag = "Device" };
        var device = dev.AddComponent<Device>();
        p.deviceConnector = dev.AddComponent<DeviceConnector>();
        p.deviceConnector.device = device;
        // under the Device object, which DeviceConnector keeps on load, so it outlives MainAR when the app launches into another scene
        var sceneMgr = Child("SceneMgr", dev.transform).gameObject;
        sceneMgr.tag = "SceneMgr";
        sceneMgr.AddComponent<SceneMgr>();
        var slam = new GameObject("SlamActive").AddComponent<SlamActive>();
        slam.slamScene = p.slamScene; slam.slamTracker = p.slamSceneTacker; slam.qrScanner = p.qrScanner; slam.imgTracker = p.tracker;

        // prefabs (assets, not in the scene)
        var imageTargetPrefab = Host.Prefab(new GameObject("ImageTarget"));
        imageTargetPrefab.AddComponent<CymeRioImageTargetBehaviour>();
        var imageAResPrefab = ResPrefab("ImageARes");
        imageAResPrefab.AddComponent<AImageResBehaviour>();
        var videoAResPrefab = ResPrefab("VideoARes");
        videoAResPrefab.AddComponent<AVideoResBehaviour>();
        videoAResPrefab.GetComponent<MeshRenderer>().enabled = false;
        var icon = new GameObject("ASprite");
        icon.transform.rotation = Quaternion.Euler(90, 0, 0);
        icon.AddComponent<SpriteRenderer>().sprite = BlankSprite("icon", 16);
        icon.AddComponent<BoxCollider>().size = new Vector3(0.16f, 0.16f, 0.01f);
        icon.AddComponent<IconSpriteBehaviour>();
        var percent = Child("percent", icon.transform);
        percent.gameObject.AddComponent<TextMesh>();
        percent.gameObject.AddComponent<MeshRenderer>().enabled = false;
        Host.Prefab(icon);
        var dialogImgPlanePrefab = Host.Prefab(Renderer(new GameObject("dialogImgPlane").transform, "dialog").gameObject);

        var ar = new GameObject("MainAR").AddComponent<MainAR>();
        p.mainAR = ar;
        ar.allARdata = p.allARdata; ar.center = p.center; ar.fixPoint = p.fixPoint; ar.imageprocess = postProcess;
        ar.slamScene = p.slamScene; ar.slamSceneTacker = p.slamSceneTacker;
        ar.mainTracker = p.tracker.gameObject; ar.imgTacker = p.tracker; ar.deviceObject = p.cameraDevice;
        ar.imageTargetPrefab = imageTargetPrefab; ar.imageAResPrefab = imageAResPrefab;
        ar.videoAResPrefab = videoAResPrefab; ar.ASpriteprefab = icon;
        ar.customSkin = new GUISkin();
        foreach (FieldInfo f in typeof(MainAR).GetFields())
        {
            if (f.FieldType == typeof(Sprite)) f.SetValue(ar, BlankSprite(f.Name, 16));
            else if (f.FieldType == typeof(Texture)) f.SetValue(ar, new Texture2D(8, 8) { name = f.Name });
        }

        p.ui = UI(dialogImgPlanePrefab);
        return p;
    }

    // the button, text and canvas fields of UIButtonMgr, portrait (_P) and landscape (_L); each button calls the action of its name
    static readonly string[] shownAtStart = { "back", "pic", "camerareverse", "normalview", "startrec", "scanLine" };
    static UIButtonMgr UI(GameObject dialogPlane)
    {
        var go = new GameObject("UIButtonMgr");
        var ui = go.AddComponent<UIButtonMgr>();
        ui.picaudio = go.AddComponent<AudioSource>();
        ui.picaudio.clip = Resources.Load<AudioClip>("shutter");
        ui.dialogImgPlane = dialogPlane;
        ui.mask = new GameObject("mask").AddComponent<SpriteRenderer>();
        ui.p240 = BlankSprite("p240", 16); ui.p480 = BlankSprite("p480", 16); ui.p720 = BlankSprite("p720", 16);
        foreach (string o in new[] { "P", "L" })
        {
            var cav = new GameObject("Canvas_" + o).AddComponent<CanvasScaler>();
            typeof(UIButtonMgr).GetField("cav_" + o).SetValue(ui, cav);
            foreach (string extra in new[] { "back", "pic" }) Button(ui, extra, Child(extra + "_" + o, cav.transform).gameObject);
            foreach (FieldInfo f in typeof(UIButtonMgr).GetFields())
            {
                if (!f.Name.EndsWith("_" + o) || f.Name.StartsWith("cav_") || f.Name.StartsWith("piamg_")) continue;
                string name = f.Name.Substring(0, f.Name.Length - 2);
                Transform parent = cav.transform;
                if (name == "hint")
                {
                    parent = Child("hintbox_" + o, parent).gameObject.AddComponent<RectTransform>();
                    parent.gameObject.SetActive(false);
                }
                var el = Child(f.Name, parent).gameObject;
                if (f.FieldType == typeof(Button)) Button(ui, name, el);
                else if (f.FieldType == typeof(GameObject)) f.SetValue(ui, el);
                else f.SetValue(ui, el.AddComponent(f.FieldType));
                if (f.FieldType == typeof(Button) && name == "p")
                    typeof(UIButtonMgr).GetField("piamg_" + o).SetValue(ui, Child("piamg_" + o, el.transform).gameObject.AddComponent<Image>());
                if (name == "scanLine") el.AddComponent<MoveScanLine>().moveY = true;
                el.AddComponent<RectTransform>();
                if (name != "hint" && Array.IndexOf(shownAtStart, name) < 0) el.SetActive(false);
            }
        }
        return ui;
    }

    static void Button(UIButtonMgr ui, string name, GameObject el)
    {
        var b = el.AddComponent<Button>();
        typeof(UIButtonMgr).GetField(el.name)?.SetValue(ui, b);
        string action = name == "scene" ? "enterSceneAction" : name + "Action";
        MethodInfo m = Array.Find(typeof(UIButtonMgr).GetMethods(), x => string.Equals(x.Name, action, StringComparison.OrdinalIgnoreCase));
        b.onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), ui, m));
    }

    // a resource prefab: a flat plane with a renderer and a collider, on the target's xz plane
    static GameObject ResPrefab(string name)
    {
        var go = Renderer(new GameObject(name).transform, name).gameObject;
        go.AddComponent<BoxCollider>().size = new Vector3(1, 0, 1);
        return Host.Prefab(go);
    }

    static Transform Child(string name, Transform parent, Vector3 pos = default)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.localPosition = pos;
        return t;
    }

    static Renderer Renderer(Transform t, string material)
    {
        var r = t.gameObject.AddComponent<MeshRenderer>();
        r.sharedMaterial = new Material(Util.getDefaultShader()) { name = material };
        return r;
    }

    public static Sprite BlankSprite(string name, int px)
    {
        var s = Sprite.Create(new Texture2D(px, px), new Rect(0, 0, px, px), new Vector2(0.5f, 0.5f), 100f);
        s.name = name;
        return s;
    }
}
