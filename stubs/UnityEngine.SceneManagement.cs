// Stand-in for the Unity engine (scene management: scenes the host registers as builders, loaded by name or build index): plain, it only lets the game's scripts run.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name;
        public int buildIndex;
    }

    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data != null ? data.name : null; } }
        public int buildIndex { get { return data != null ? data.buildIndex : -1; } }

        // Objects of this scene without a parent.
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            if (data != null)
                foreach (GameObject go in Engine.LiveObjects())
                    if (go.sceneData == data && go.transform.parent == null)
                        roots.Add(go);
            return roots.ToArray();
        }
    }

    public static partial class SceneManager
    {
        class Entry
        {
            public string name;
            public int buildIndex;
            public Action build;
        }

        class PendingLoad
        {
            public AsyncOperation operation;
            public Entry entry;
            public LoadSceneMode mode;
        }

        static List<Entry> registry = new List<Entry>();
        static List<PendingLoad> pending = new List<PendingLoad>();
        internal static List<SceneData> loaded = new List<SceneData>();

        // Stand-in only: the host registers each scene's builder.
        public static void Register(string name, int buildIndex, Action build)
        {
            registry.RemoveAll(e => e.name == name);
            registry.Add(new Entry { name = name, buildIndex = buildIndex, build = build });
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Load(registry.Find(e => e.name == sceneName), mode, sceneName);
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Load(registry.Find(e => e.buildIndex == sceneBuildIndex), mode, "#" + sceneBuildIndex);
        }

        // Progress stays at 0.9 until allowSceneActivation; the scene is built at the start of a later frame.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation { progressValue = 0.9f };
            pending.Add(new PendingLoad { operation = op, entry = registry.Find(e => e.name == sceneName), mode = mode });
            return op;
        }

        // A loaded scene by name (the first one loaded under that name).
        public static Scene GetSceneByName(string name)
        {
            return new Scene(loaded.Find(s => s.name == name));
        }

        // The first loaded scene still loaded; objects made at run time go there.

        internal static SceneData ActiveSceneData() { return loaded.Count > 0 ? loaded[0] : null; }

        static void Load(Entry entry, LoadSceneMode mode, string asked)
        {
            if (entry == null)
            {
                Console.Error.WriteLine("Scene '" + asked + "' couldn't be loaded: it is not registered.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                Engine.DestroyAll();
                loaded.Clear();
            }
            SceneData scene = new SceneData { name = entry.name, buildIndex = entry.buildIndex };
            loaded.Add(scene);
            // The scene is built during this call, while Unity finishes a LoadScene only in the
            // next frame, so code that runs after the call already finds the new scene's objects
            // here but would not in Unity.
            Engine.BuildScene(scene, entry.build);
        }

        internal static void ActivatePendingLoads()
        {
            foreach (PendingLoad load in pending.ToArray())
            {
                if (!load.operation.allowSceneActivation)
                    continue;
                pending.Remove(load);
                Load(load.entry, load.mode, "(async)");
                load.operation.progressValue = 1f;
                load.operation.done = true;
            }
        }

        internal static void Reset()
        {
            registry.Clear();
            pending.Clear();
            loaded.Clear();
        }
    }
}
