// Stand-in for the Unity engine's SceneManager: scenes are made by builders the host registers
// (Engine.RegisterScene); loads Single or Additive, at once or async; unloads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded, loading;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action<Scene>> builders = new Dictionary<string, Action<Scene>>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static SceneData active, building;
        internal static SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCount { get { return scenes.Count; } }
        public static Scene GetActiveScene() { return new Scene(TargetScene()); }
        public static Scene GetSceneAt(int index) { return new Scene(scenes[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(scenes.FirstOrDefault(s => s.name == name)); }

        internal static void Register(string name, Action<Scene> builder)
        {
            builders[name] = builder;
        }
        // The scene that new objects go to: the one being built, else the active one.
        internal static SceneData TargetScene()
        {
            if (building != null) return building;
            if (active == null)
            {
                active = new SceneData { name = "Untitled", loaded = true };
                scenes.Add(active);
            }
            return active;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Inside a frame the load completes at its end, as in the engine; from the host, at once.
            if (LoadSceneAsync(sceneName, mode) != null && !Engine.inFrame) RunOperations();
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings (no builder registered).");
                return null;
            }
            var op = new AsyncOperation();
            op.run = () => Load(sceneName, mode);
            operations.Add(op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unity refuses to unload the last loaded scene, but this stub unloads it too, and
            // TargetScene then makes a new Untitled scene.
            if (scene.data == null || !scene.data.loaded) return null;
            var op = new AsyncOperation();
            op.run = () => Unload(scene.data);
            operations.Add(op);
            return op;
        }

        // Completes the queued operations in order; a load held by allowSceneActivation stops the queue at 0.9.
        static bool runningOperations;
        internal static void RunOperations()
        {
            if (runningOperations) return;
            runningOperations = true;
            try { RunQueue(); } finally { runningOperations = false; }
        }
        // Operations queued while these run (a LoadScene in Awake) wait for the next frame's end.
        static void RunQueue()
        {
            for (int n = operations.Count; n > 0 && operations.Count > 0; n--)
            {
                AsyncOperation op = operations[0];
                if (!op.allowSceneActivation) { op.progress = 0.9f; return; }
                operations.RemoveAt(0);
                op.run();
                op.Finish();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && go.sceneData != null && go.sceneData != dontDestroyScene)
                        Engine.DestroyNow(go);
                foreach (SceneData s in scenes.ToArray()) Unload(s);
            }
            var data = new SceneData { name = name, loading = true };
            scenes.Add(data);
            if (mode == LoadSceneMode.Single || active == null) active = data;
            SceneData outer = building;
            building = data;
            try { builders[name](new Scene(data)); }
            catch (Exception e) { Engine.Report(e); }
            finally { building = outer; }
            data.loading = false;
            data.loaded = true;
            foreach (GameObject go in Roots(data)) Engine.Activate(go);
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        static void Unload(SceneData data)
        {
            if (!data.loaded) return;
            foreach (GameObject go in Roots(data)) Engine.DestroyNow(go);
            data.loaded = false;
            scenes.Remove(data);
            if (active == data) active = scenes.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(data));
        }

        internal static GameObject[] Roots(SceneData data)
        {
            return Engine.objects.Where(g => !g.destroyed && g.sceneData == data && g.transform.parent == null).ToArray();
        }

        internal static void Clear(bool clearBuilders)
        {
            scenes.Clear();
            operations.Clear();
            active = building = null;
            dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };
            sceneLoaded = null; sceneUnloaded = null;
            if (clearBuilders) builders.Clear();
        }
    }
}
