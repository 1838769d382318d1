// Stand-in of the Unity engine: Application, Handheld, SystemInfo and Debug, with the host's settings and counters for them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public class Application
    {
        static string s_PersistentDataPath;
        internal static NetworkReachability s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static readonly List<string> s_OpenedURLs = new List<string>();
        internal static int s_QuitCount;

        public static string persistentDataPath
        {
            get
            {
                // Unity gives a fixed folder per app. This stub makes a temp folder named by the
                // process id the first time the path is read.
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent-" + Environment.ProcessId);
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
            internal set { s_PersistentDataPath = value; }
        }
        /// <summary>
        /// This is always Android here, whatever the machine, whereas Unity reports the platform it
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.elletor.cymerio";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability => s_Reachability;
        /// <summary>
        /// OpenURL opens nothing here and Quit ends nothing: each call is only recorded for the
        /// host.
        /// </summary>
        public static void OpenURL(string url) { s_OpenedURLs.Add(url); Console.WriteLine("[OpenURL] " + url); }
        public static void Quit() { s_QuitCount++; }

        internal static void ResetState()
        {
            s_PersistentDataPath = null;
            s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            s_OpenedURLs.Clear();
            s_QuitCount = 0;
            Handheld.s_Vibrations = 0;
            targetFrameRate = -1;
        }
    }

    public class Handheld
    {
        internal static int s_Vibrations;
        /// <summary>
        /// This only counts the call; nothing vibrates.
        /// </summary>
        public static void Vibrate() { s_Vibrations++; }
    }

    public sealed class SystemInfo
    {
        public static string deviceModel { get { try { return File.ReadAllText("/sys/class/dmi/id/product_name").Trim(); } catch { return "PC"; } } }
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static bool supportsImageEffects => true;
    }

    public class Debug
    {
        public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
        public static void LogError(object message) { Console.Error.WriteLine(message ?? "Null"); }
    }

    public static partial class Host
    {
        /// <summary>Sets Application.persistentDataPath (the folder is created); null goes back to the default temp folder of this process.</summary>
        public static void SetPersistentDataPath(string path) { if (path != null) Directory.CreateDirectory(path); Application.persistentDataPath = path; }
        /// <summary>Sets Application.internetReachability (default ReachableViaLocalAreaNetwork).</summary>
        public static void SetInternetReachability(NetworkReachability reachability) { Application.s_Reachability = reachability; }
        /// <summary>How often Handheld.Vibrate was called since the last Reset.</summary>
        public static int Vibrations => Handheld.s_Vibrations;
        /// <summary>The URLs given to Application.OpenURL since the last Reset.</summary>
        public static IReadOnlyList<string> OpenedURLs => Application.s_OpenedURLs;
        /// <summary>How often Application.Quit was called since the last Reset.</summary>
        public static int QuitCount => Application.s_QuitCount;
    }
}
