// Stand-in of the Unity engine: SceneManager and Scene; scenes are built by the builders the host registers (Host.RegisterScene).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's scene API. A Scene only wraps a SceneData record holding a name and a
    /// loaded flag, with no build index or path as in Unity. SceneManager checks requests and
    /// queues them in Engine.sceneOps for the engine to carry out.
    /// </summary>
    internal sealed class SceneData
    {
        internal readonly string name;
        internal bool isLoaded;
        internal SceneData(string name) { this.name = name; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData d;
        internal Scene(SceneData d) { this.d = d; }
        public string name => d?.name;
        public bool isLoaded => d != null && d.isLoaded;
        public bool IsValid() { return d != null; }
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (GameObject go in Engine.objects) if (!go.m_Dead && go.m_Scene == d && go.m_Transform.m_Parent == null) l.Add(go);
            return l.ToArray();
        }
    }

    // loads and unloads happen at the start of the next frame; async loads take one more frame
    public static class SceneManager
    {
        public static int sceneCount => Engine.scenes.Count;
        public static Scene GetSceneAt(int index) { return new Scene(Engine.scenes[index]); }
        public static Scene GetActiveScene() { return new Scene(Engine.active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || !Engine.scenes.Contains(scene.d)) { Debug.LogError("SceneManager.SetActiveScene failed; scene is not loaded and therefore cannot be set active"); return false; }
            Engine.active = scene.d;
            return true;
        }
        public static Scene GetSceneByName(string name) { return new Scene(Engine.scenes.Find(s => s.name == name)); }

        /// <summary>
        /// Scenes are chosen by name only here, whereas Unity's LoadScene also accepts a build
        /// index.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Queue(sceneName, mode, null); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(sceneName, mode, new AsyncOperation(false)); }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Scene scene = GetSceneByName(sceneName);
            if (!scene.isLoaded) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation(false);
            Engine.sceneOps.Add(new Engine.SceneOp { op = op, unload = scene.d });
            return op;
        }

        static AsyncOperation Queue(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (!Engine.registered.Exists(r => r.name == name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            Engine.sceneOps.Add(new Engine.SceneOp { op = op, name = name, mode = mode });
            return op;
        }
    }
}
