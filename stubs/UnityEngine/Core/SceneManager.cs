// Stand-in for UnityEngine.SceneManagement (Unity engine, not available here): scenes are built by builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static Scene active;
        private static string pending;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void Register(string name, Action build) { builders[name] = build; }
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string name) { pending = name; }
        public static void LoadScene(string name, LoadSceneMode mode) { pending = name; }

        // Builds a scene at once: the current scene's objects go, the builder makes the new ones, then they wake.
        public static void LoadNow(string name)
        {
            pending = null;
            Engine.DestroyScene();
            active = new Scene { name = name };
            Engine.BeginLoad();
            try { builders[name](); }
            finally { Engine.EndLoad(); }
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
        internal static void ProcessPending() { if (pending != null) LoadNow(pending); }
        internal static void ResetScenes() { pending = null; active = default(Scene); }
    }
}
