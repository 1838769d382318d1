// Stand-in of the Android app around the scanner: the native side that DeviceConnector reaches by class name.
using System;
using System.Collections.Generic;
using LitJson;

namespace com.elletor.cymerio.arshowlib
{
    public class CymeRioUnityConnector
    {
        public static JsonData LaunchParams = DefaultLaunchParams();
        public static string LaunchScene = string.Empty;
        public static readonly List<string> Received = new List<string>();

        public static JsonData DefaultLaunchParams()
        {
            var p = new JsonData();
            foreach (var k in new[] { "launcher", "query", "app", "uri", "ruid", "doaction", "showSvrBase", "useruid", "sessionid" }) p[k] = string.Empty;
            p["isdebug"] = false;
            return p;
        }

        public static void Reset() { Received.Clear(); }

        // Answers getLaunchParam and getLaunchScene from the settings above, "ok" to every other message.
        public static string sendData2Device(string json)
        {
            Keep(json);
            string action = null;
            try { var m = JsonMapper.ToObject(json); if (m.IsObject && m.Keys.Contains("action") && m["action"] != null) action = m["action"].ToString(); } catch (Exception) { }
            var reply = new JsonData();
            if (action == "getLaunchParam") { reply["action"] = "launchParam"; reply["data"] = LaunchParams; }
            else if (action == "getLaunchScene") { reply["action"] = "launchScene"; reply["data"] = new JsonData(); reply["data"]["scene"] = LaunchScene; }
            else return "ok";
            return reply.ToJson();
        }

        public static void callBack2Device(string json) { Keep(json); }

        static void Keep(string json)
        {
            Received.Add(json);
            Console.WriteLine("[host] " + json);
        }
    }
}
