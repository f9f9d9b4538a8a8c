// Stand-in for UnityEngine.SceneManagement (Unity engine, not rebuilt): a scene is built by the builder
// that the start registered for its name; loading one destroys the objects of the current scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string pending;
        private static Scene active;

        /// <summary>Sent after the objects of the scene left behind are destroyed.</summary>
        public static event Events.UnityAction<Scene> sceneUnloaded;

        /// <summary>The start registers the builder of each scene, as the editor holds its scene files.</summary>
        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        public static Scene GetActiveScene() => active;

        /// <summary>Loads the scene at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName)) throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            foreach (var go in EngineLoop.RootObjects())
            {
                if (!go.dontDestroyOnLoad) EngineLoop.DestroyNow(go);
            }
            if (active.IsValid()) sceneUnloaded?.Invoke(active);
            active = new Scene { name = sceneName };
            Debug.Log($"[Scene] {sceneName}");
            builders[sceneName]();
        }

        internal static void Reset()
        {
            pending = null;
            active = default;
        }
    }
}
