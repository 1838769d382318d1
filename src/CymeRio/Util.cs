// CymeRio.Util: shared state and helpers (log, JSON, cache, posts, AR data, scenes, capture, host messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using EasyAR;

namespace CymeRio {
    public static class Util {
        public const int DONE_COMPLETE = 1;
        public delegate void CallBackFunc(int state, string text, JsonData data);
        public delegate void CallBackDone(int state);
        public delegate void CallBackWaitTime();
        // state 3: the web view closed
        public delegate void CallBackWebView(int state, string url, string errormsg);
        // state 5: progress, 1: entered, 2: failed
        public delegate void CallBackScene(int state, float percent);

        public static MainAR mainar;
        public static StringBuilder logger = new StringBuilder();
        public static TextureManage textureMgr = new TextureManage();
        public static HashMap<AREntry> uidMap = new HashMap<AREntry>();
        public static HashMap<string> loadedMap = new HashMap<string>();
        public static Dictionary<string, string> sceneAssetBundle = new Dictionary<string, string>();
        public static Server server;
        public static int curP = 1;
        public static bool isPlayVideoFullScreen = false;
        public static bool isOtherScene = false;
        static RenderComponent render;

        // the persistent object that draws hints and runs Util's coroutines
        static RenderComponent R {
            get {
                if (render == null) {
                    GameObject go = new GameObject("Util");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    render = go.AddComponent<RenderComponent>();
                }
                return render;
            }
        }

        public static GUISkin customSkin {
            get { return R.customSkin; }
            set { R.customSkin = value; }
        }

        public static void init() {
            mainar = UnityEngine.Object.FindObjectOfType<MainAR>();
            textureMgr = new TextureManage();
            uidMap = new HashMap<AREntry>();
            loadedMap = new HashMap<string>();
            sceneAssetBundle = new Dictionary<string, string>();
            render = R;
        }

        #region log and hints
        public static void logText(string s) {
            logger.AppendLine(s);
            Debug.Log(s);
        }

        public static void hint(string text, float sec) {
            if (UIButtonMgr.instance != null) UIButtonMgr.instance.showHint(text, sec);
            else R.hint(text, sec);
        }

        public static void setShowLogInfo(bool b) {
            R.showLogInfo = b;
            R.setShowFPSInfo(b);
        }

        public static void setMemInfo(string s) {
            R.memInfo = s;
        }

        public static void refreshDeviceInfo() {
            Config.refreshIPAndMAC();
            R.resetDeviceinfo();
        }

        public static void ARGCClean() {
            Resources.UnloadUnusedAssets();
        }

        public static void delaySeconds(float sec, CallBackWaitTime cb) {
            R.StartCoroutine(wait(sec, cb));
        }

        static IEnumerator wait(float sec, CallBackWaitTime cb) {
            yield return new WaitForSeconds(sec);
            cb();
        }

        public static Coroutine CommonStartCoroutine(IEnumerator e) {
            return R.StartCoroutine(e);
        }
        #endregion

        #region JSON
        public static JsonData jsonStr2Obj(string s) {
            if (string.IsNullOrEmpty(s)) return null;
            try {
                return JsonMapper.ToObject(s);
            } catch (Exception) {
                return null;
            }
        }

        // path "a.b.c"; null when a key is missing
        public static JsonData PROP(JsonData d, string path) {
            foreach (string k in path.Split('.')) {
                if (d == null || !d.IsObject || !d.ContainsKey(k)) return null;
                d = d[k];
            }
            return d;
        }

        public static JsonData PLIST(JsonData d, string path) {
            return PROP(d, path);
        }

        public static string PSTR(JsonData d, string path) {
            JsonData v = PROP(d, path);
            if (v == null) return string.Empty;
            if (v.IsString) return (string)v;
            return v.IsObject || v.IsArray || v.IsBoolean ? v.ToJson() : v.ToString();
        }

        static double NUM(JsonData v) {
            if (v == null) return 0;
            if (v.IsInt) return (int)v;
            if (v.IsLong) return (long)v;
            if (v.IsDouble) return (double)v;
            if (v.IsBoolean) return (bool)v ? 1 : 0;
            double r;
            double.TryParse(v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out r);
            return r;
        }

        public static int PINT(JsonData d, string path) {
            return (int)NUM(PROP(d, path));
        }

        public static float PFLOAT(JsonData d, string path) {
            return (float)NUM(PROP(d, path));
        }

        public static bool PBOOL(JsonData d, string path) {
            JsonData v = PROP(d, path);
            if (v == null) return false;
            if (v.IsBoolean) return (bool)v;
            return v.IsString ? BOOL((string)v) : NUM(v) != 0;
        }

        public static bool PBOOL(string json, string path) {
            return PBOOL(jsonStr2Obj(json), path);
        }

        public static bool BOOL(string s) {
            return "true".Equals(s, StringComparison.OrdinalIgnoreCase) || "1".Equals(s);
        }
        #endregion

        public static bool isEmpty(List<Res> list) {
            return list == null || list.Count == 0;
        }

        public static bool isBindEvent(Delegate evt, Delegate handler) {
            return evt != null && Array.IndexOf(evt.GetInvocationList(), handler) >= 0;
        }

        // stable in every run, unlike string.GetHashCode on this runtime
        public static int GetHashCode(string s) {
            int h = 0;
            foreach (char c in s) h = unchecked(h * 31 + c);
            return h;
        }

        #region files and cache
        public static bool saveToFile(string path, string text) {
            try {
                File.WriteAllText(path, text);
                return true;
            } catch (Exception e) {
                logText("saveToFile " + path + ": " + e.Message);
                return false;
            }
        }

        public static bool loadFromFile(string path, out string text) {
            text = string.Empty;
            try {
                text = File.ReadAllText(path);
                return true;
            } catch (Exception) {
                return false;
            }
        }

        public static bool fileCacheExist(string url, int version, int expireHours) {
            return Media.fileCacheExist(url, version, expireHours);
        }

        public static string getLocalCachedFilePath(string url, int version) {
            return Media.getLocalCachedFilePath(url, version);
        }

        public static WWW getWWW(string filepath) {
            return Media.getWWW(filepath);
        }

        public static void getFileByCache(MonoBehaviour runner, int index, string url, int version, int expireHours, Media.CallBackGetFileCache cb, bool useCommonProgress = false) {
            Media.CallBackGetFileCache c = cb;
            if (useCommonProgress) {
                c = (i, state, filepath, www, useCached, percent, oriurl) => {
                    if (state == DownloadImage.STATE.LOADING && UIButtonMgr.instance != null) {
                        UIButtonMgr.instance.setCommonProgressText("下载" + (int)(percent * 100) + "%");
                    }
                    if (cb != null) cb(i, state, filepath, www, useCached, percent, oriurl);
                };
            }
            Media.getFileByCache(runner != null ? runner : R, index, url, version, expireHours, c, useCommonProgress);
        }

        public static string getFileByCachedPath(string url, int version, int expireHours) {
            return fileCacheExist(url, version, expireHours) ? getLocalCachedFilePath(url, version) : url;
        }

        public static void loadMaskFromFile(string path) {
            if (UIButtonMgr.instance == null || UIButtonMgr.instance.mask == null) return;
            Texture2D t = new Texture2D(2, 2);
            t.LoadImage(File.ReadAllBytes(path));
            UIButtonMgr.instance.mask.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            resetMaskPos();
        }
        #endregion

        #region network
        // a relative url goes to Config.showSvrBase; Config's user, session, app and version join the JSON body
        public static void post(string url, object body, CallBackFunc cb, bool isDebug = false, string debugResult = "") {
            if (isDebug) {
                if (cb != null) cb(1, debugResult, jsonStr2Obj(debugResult));
                return;
            }
            if (url.IndexOf("://") < 0) url = Config.showSvrBase + url;
            HashMap<string> hm = body as HashMap<string>;
            JsonData jd = body == null ? null : jsonStr2Obj(JsonMapper.ToJson(hm != null ? hm.data : body));
            if (jd == null || !jd.IsObject) {
                jd = new JsonData();
                jd.SetJsonType(JsonType.Object);
            }
            string[] keys = { "useruid", "sessionid", "app", "scanVersion" };
            string[] vals = { Config.useruid, Config.sessionid, Config.app, Config.scanVersion };
            for (int i = 0; i < keys.Length; i++) {
                if (!jd.ContainsKey(keys[i])) jd[keys[i]] = vals[i];
            }
            R.StartCoroutine(doPost(url, jd.ToJson(), cb));
        }

        static IEnumerator doPost(string url, string json, CallBackFunc cb) {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/json";
            WWW w = new WWW(url, Encoding.UTF8.GetBytes(json), headers);
            yield return w;
            if (cb == null) yield break;
            if (string.IsNullOrEmpty(w.error)) cb(1, w.text, jsonStr2Obj(w.text));
            else cb(2, w.error, null);
        }

        public static bool networkIsConnected() {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static HashMap<string> getURLParams(string url) {
            HashMap<string> hm = new HashMap<string>();
            int q = url.IndexOf('?');
            if (q < 0) return hm;
            string query = url.Substring(q + 1);
            int f = query.IndexOf('#');
            if (f >= 0) query = query.Substring(0, f);
            foreach (string kv in query.Split('&')) {
                if (kv.Length == 0) continue;
                int e = kv.IndexOf('=');
                hm.put(WWW.UnEscapeURL(e < 0 ? kv : kv.Substring(0, e)), e < 0 ? string.Empty : WWW.UnEscapeURL(kv.Substring(e + 1)));
            }
            return hm;
        }

        public static string addURLParam(string url, string key, string value) {
            if (string.IsNullOrEmpty(url)) return url;
            char last = url[url.Length - 1];
            string sep = last == '?' || last == '&' ? "" : url.IndexOf('?') < 0 ? "?" : "&";
            return url + sep + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value ?? string.Empty);
        }

        public static bool isQcloudVideo(string url) {
            return url != null && url.ToLower().Contains("qcloud");
        }
        #endregion

        #region AR data
        // on "ok": the markers go to MainAR and uid is recorded as loaded
        static CallBackFunc onARData(string uid, CallBackFunc cb) {
            return (state, text, data) => {
                if (state == 1) {
                    PostResult pr = null;
                    try {
                        pr = JsonMapper.ToObject<PostResult>(text);
                    } catch (Exception e) {
                        logText("ARData " + uid + ": " + e.Message);
                    }
                    if (pr != null && "ok".Equals(pr.state) && pr.data != null) {
                        mainar.initARData(uid, pr.data.ARData);
                        loadedMap.put(uid, uid);
                    }
                }
                if (cb != null) cb(state, text, data);
            };
        }

        public static void getARData(string uid, HashMap<string> param, CallBackFunc cb) {
            HashMap<string> body = new HashMap<string>();
            if (param != null) param.loop((i, k, v) => body.put(k, v));
            body.put("uid", uid);
            string svr = param == null ? null : param.get("showSvrBase");
            post(svr + "/show/app/scan/getARData", body, onARData(uid, cb));
        }

        public static void getARData4Common() {
            post("/show/app/scan/getARData4Common", new { uid = Config.appCommonUID }, onARData(Config.appCommonUID, null));
        }

        public static void getARData4User(string useruid) {
            if (string.IsNullOrEmpty(useruid)) return;
            post("/show/app/scan/getARData4User", new { useruid, gatewayMac = Config.gatewayMac, platform = "android" }, onARData(useruid, null));
        }

        // kept under its own key, so it does not replace the user's markers in Config.local_ARData
        public static void getARData4UserUidFound(string useruid) {
            if (string.IsNullOrEmpty(useruid)) return;
            post("/show/app/scan/getARData4UserUidFound", new { useruid = useruid }, onARData(useruid + "-read", null));
        }

        public static void getARDataByList(List<string> list) {
            foreach (string uid in list) {
                if (!loadedMap.Contains(uid)) getARData(uid, null, null);
            }
        }

        public static void getARDataFromMap() {
            Config.local_ARData.loop((i, uid, ardata) => {
                if (string.IsNullOrEmpty(uid) || loadedMap.Contains(uid)) return;
                mainar.initARData(uid, ardata, null, true);
                loadedMap.put(uid, uid);
            });
        }

        public static void postUserReadUid(string uid) {
            post("/show/app/scan/userRead", new { ruid = uid }, null);
        }

        public static void getUserData() {
            post("/show/app/scan/getUserData", null, (state, text, data) => {
                if (state == 1 && "ok".Equals(PSTR(data, "state"))) {
                    Config.curMcht = PSTR(data, "data.mcht");
                    Config.saveCurMcht();
                }
            });
        }
        #endregion

        #region UI
        public static void showScanLine() {
            if (UIButtonMgr.instance != null) UIButtonMgr.instance.setScanLineActive(true);
        }

        public static void hideScanLine() {
            if (UIButtonMgr.instance != null) UIButtonMgr.instance.setScanLineActive(false);
        }

        public static void beginLoading() {
            if (UIButtonMgr.instance != null) UIButtonMgr.instance.setLoadingActive(true);
        }

        public static void endLoading() {
            if (UIButtonMgr.instance != null) UIButtonMgr.instance.setLoadingActive(false);
        }

        // the mask sprite fills the main camera's view just beyond its near plane
        public static void resetMaskPos() {
            if (UIButtonMgr.instance == null) return;
            SpriteRenderer m = UIButtonMgr.instance.mask;
            Camera cam = Camera.main;
            if (m == null || m.sprite == null || cam == null) return;
            Transform c = cam.transform;
            float d = cam.nearClipPlane + 0.01f;
            float h = 2 * d * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float w = h * Screen.width / Screen.height;
            Vector3 size = m.sprite.bounds.size;
            m.transform.position = c.position + c.forward * d;
            m.transform.rotation = c.rotation;
            m.transform.localScale = new Vector3(w / size.x, h / size.y, 1);
        }
        #endregion

        #region AR and capture
        public static void arPause(bool pause) {
            foreach (var cd in ARBuilder.Instance.CameraDeviceBehaviours) {
                if (pause) cd.StopCapture();
                else cd.StartCapture();
            }
        }

        public static void reverseCamera() {
            foreach (var cd in ARBuilder.Instance.CameraDeviceBehaviours) {
                cd.Close();
                cd.CameraDeviceType = cd.CameraDeviceType == CameraDeviceBaseBehaviour.DeviceType.Front ? CameraDeviceBaseBehaviour.DeviceType.Back : CameraDeviceBaseBehaviour.DeviceType.Front;
                cd.OpenAndStart();
            }
        }

        public static void pic(string file, bool updatemedialib, bool showhint) {
            mainar.imageprocess.pic(file, updatemedialib, showhint);
        }

        public static void savepic(RenderTexture src, string file, bool updatemedialib, bool showhint) {
            RenderTexture prev = RenderTexture.active;
            RenderTexture.active = src;
            Texture2D png = new Texture2D(src.width, src.height, TextureFormat.ARGB32, false);
            png.ReadPixels(new Rect(0, 0, src.width, src.height), 0, 0);
            RenderTexture.active = prev;
            byte[] bytes = png.EncodeToPNG();
            UnityEngine.Object.DestroyImmediate(png);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
            logText("savepic " + file);
            if (updatemedialib) sendToHost("updateMediaLib", file);
            if (showhint) hint("截图已保存", 2);
        }

        public static bool canRecScreen() {
            return ARBuilder.Instance.RecorderBehaviour != null;
        }

        public static void startRecScreen(CallBackDone cb) {
            ARBuilder.Instance.RecorderBehaviour.StartRecord();
            mainar.imageprocess.startrec();
            cb(DONE_COMPLETE);
        }

        public static void stopRecScreen(CallBackDone cb) {
            mainar.imageprocess.stoprec();
            ARBuilder.Instance.RecorderBehaviour.StopRecord();
            cb(DONE_COMPLETE);
        }

        public static void OnRecorderUpdate(RecorderBaseBehaviour recorder, RecorderBaseBehaviour.Status status, string msg) {
            logText("recorder " + status + ": " + msg);
        }
        #endregion

        #region scenes and pages
        // the caller has already loaded the bundle at bundlePath (www.assetBundle)
        public static void enterScene(MonoBehaviour runner, string sceneName, string bundlePath, CallBackScene cb) {
            (runner != null ? runner : R).StartCoroutine(doEnterScene(sceneName, cb));
        }

        static IEnumerator doEnterScene(string sceneName, CallBackScene cb) {
            AsyncOperation op = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            if (op == null) {
                cb(2, 0);
                yield break;
            }
            while (!op.isDone) {
                if (op.progress > 0) cb(5, op.progress);
                yield return null;
            }
            cb(5, 1);
            Scene scene = SceneManager.GetSceneByName(sceneName);
            if (!scene.IsValid()) {
                cb(2, 0);
                yield break;
            }
            SceneManager.SetActiveScene(scene);
            cb(1, 1);
        }

        public static void removeScene(string name) {
            if (mainar == null) {
                exitScanner();
                return;
            }
            SceneManager.SetActiveScene(mainar.gameObject.scene);
            SceneManager.UnloadSceneAsync(name);
            arPause(false);
        }

        // also finds components on inactive objects
        public static T findInActiveScene<T>() where T : Component {
            foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects()) {
                T t = go.GetComponentInChildren<T>(true);
                if (t != null) return t;
            }
            return null;
        }

        public static void openVRVideo(string type, Res res) {
            enterScene(null, "VRCubeVideo", null, (state, percent) => {
                if (state != 1) return;
                VRVideoSceneMgr mgr = findInActiveScene<VRVideoSceneMgr>();
                if (mgr != null) mgr.SendMessage("setData", res);
            });
        }

        public static void openUrlInUnity(string url, string title, string titleColor, CallBackWebView cb, string method = "", string paras = "", bool withFrame = false) {
            if (url.IndexOf("://") < 0) url = Config.showSvrBase + "/files/" + url.TrimStart('/');
            UniWebView view = new GameObject("UniWebView").AddComponent<UniWebView>();
            view.OnLoadComplete += (v, success, errorMessage) => {
                if (success) {
                    if (!string.IsNullOrEmpty(method)) v.EvaluatingJavaScript(method + "(" + paras + ")");
                    return;
                }
                logText("web load fail " + url + ": " + errorMessage);
                UnityEngine.Object.Destroy(v.gameObject);
                if (cb != null) cb(3, url, errorMessage);
            };
            view.OnWebViewShouldClose += (v) => {
                if (cb != null) cb(3, url, string.Empty);
                return true;
            };
            view.Load(url);
            view.Show();
        }
        #endregion

        #region host
        static void sendToHost(string action, string data) {
            try {
                DeviceConnector.unitySendData2Device(new UnityMessage { action = action, data = data });
            } catch (Exception e) {
                logText(action + ": " + e.Message);
            }
        }

        public static void exitScanner() {
            if (Config.exiting) return;
            Config.exiting = true;
            saveDB();
            _exit();
        }

        public static void _exit() {
            sendToHost("exit", string.Empty);
            Application.Quit();
        }

        public static void saveDB() {
            Config.saveLocalARdata();
            Config.saveLocalUserRead();
            Config.saveUserConfig();
        }

        public static void connet2WIFI(string ssid, string pwd, string type) {
            sendToHost("connectWifi", JsonMapper.ToJson(new { ssid = ssid, pwd = pwd, type = type }));
        }

        public static Shader getDefaultShader() {
            return Shader.Find("Mobile/Diffuse");
        }

        // shaders from a bundle are found again by name here, else the default is used
        public static void fillShaderData(Transform t, Shader defaultShader) {
            foreach (Renderer r in t.GetComponentsInChildren<Renderer>(true)) {
                foreach (Material m in r.materials) {
                    Shader s = m.shader != null ? Shader.Find(m.shader.name) : null;
                    m.shader = s != null ? s : defaultShader;
                }
            }
        }
        #endregion
    }
}
