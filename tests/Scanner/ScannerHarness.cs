// Starts the scanner for the Scanner tests: a fresh content server, the host's launch parameters, the example's MainAR scene, frames until the AR data is in.
using System;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using com.elletor.cymerio.arshowlib;
using CymeRio;
using EasyAR;
using StandInServer;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Scanner
{
    public static class ScannerHarness
    {
        public static ContentServer Svr;
        public static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

        // the data folders of this test run, under one folder deleted when the process ends
        static readonly string Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "scanner-test-" + Guid.NewGuid().ToString("N"))).FullName;
        static ScannerHarness() { AppDomain.CurrentDomain.ProcessExit += (s, e) => { Svr?.Dispose(); Directory.Delete(Root, true); }; }

        public static string NewDir() => Path.Combine(Root, Guid.NewGuid().ToString("N"));

        // the statics of the scripts as at process start (the engine keeps them from one run to the next)
        public static void ResetStatics()
        {
            foreach (Type t in typeof(MainAR).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                if (t.TypeInitializer == null) continue;
                // TypeInitializer.Invoke does not run a class constructor a second time; a call from IL does
                var dm = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
                ILGenerator il = dm.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                dm.Invoke(null, null);
            }
        }

        // Host.Reset, launch parameters (showSvrBase = a fresh server unless offline), MainAR built and run until `until` holds
        public static MainARParts Start(string dataPath = null, string user = "u1001", string ruid = "", bool online = true, Func<bool> until = null, Action<LitJson.JsonData> launch = null)
        {
            Host.Reset();
            ResetStatics();
            CymeRioUnityConnector.Reset();
            CymeRioUnityConnector.LaunchScene = string.Empty;
            Host.SetPersistentDataPath(dataPath ?? NewDir());
            if (online)
            {
                Svr?.Dispose();
                Svr = new ContentServer();
                Svr.Start();
            }
            else Host.SetInternetReachability(NetworkReachability.NotReachable);
            var lp = CymeRioUnityConnector.DefaultLaunchParams();
            lp["showSvrBase"] = online ? Svr.BaseUrl : "http://127.0.0.1:9";
            lp["useruid"] = user;
            lp["ruid"] = ruid;
            launch?.Invoke(lp);
            CymeRioUnityConnector.LaunchParams = lp;
            ARHost.ShowNothing();
            MainARParts p = MainARScene.Build();
            if (until != null) Until(until);
            return p;
        }

        // frames of dt with a short real pause, so replies come in; false when maxSeconds of real time pass first
        public static bool Until(Func<bool> cond, float maxSeconds = 10, float dt = 0.05f)
        {
            var sw = Stopwatch.StartNew();
            while (!cond())
            {
                if (sw.Elapsed.TotalSeconds > maxSeconds) return false;
                Host.Frame(dt);
                Thread.Sleep(3);
            }
            return true;
        }

        public static void Run(float seconds, float dt = 0.05f)
        {
            for (float t = 0; t < seconds; t += dt) { Host.Frame(dt); Thread.Sleep(3); }
        }

        public static CymeRioImageTargetBehaviour Target(string uid) => Util.uidMap.Contains(uid) ? Util.uidMap.get(uid).imageTargetBehaviour : null;

        public static string Marker(string name) => Path.Combine(Data, "files", "markers", name + ".png");

        // clicks an active uGUI button of the scene by object name (e.g. "back_P")
        public static void Press(string name) => UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke();

        public static void Show(string marker) => ARHost.ShowImage(Marker(marker));

        // a QR code ("{base}" = the server) in front of the camera for one frame
        public static void Qr(string text)
        {
            ARHost.ShowQRText(text.Replace("{base}", Svr.BaseUrl));
            Host.Frame(0.05f);
            ARHost.ShowNothing();
        }

        // a message of the host app to Unity, as DeviceConnector receives it
        public static void FromHost(InvokingData d) => GameObject.FindGameObjectWithTag("Device").SendMessage(d.callback == null ? "deviceInvokeUnityMethod" : "deviceInvokeUnityMethodWithCallBack", LitJson.JsonMapper.ToJson(d));

        public static void ToDevice(string action, string data = "") => FromHost(new InvokingData { obj = "Device", method = "deviceSendData2Unity", data = LitJson.JsonMapper.ToJson(new { action, data }) });

        // the handlers left on UIButtonMgr's dialog-close event
        public static Delegate CloseHandlers() => (Delegate)typeof(UIButtonMgr).GetField("eventOnARDialogClose", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }
}
