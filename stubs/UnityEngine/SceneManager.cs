// Stand-in for the Unity engine (not Unity's code): UnityEngine.SceneManagement. A scene is the
// layout method registered for its name with Host.AddScene.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static string pending;
        internal static Scene active;

        public static void LoadScene(string sceneName) { pending = sceneName; }
        public static Scene GetActiveScene() { return active; }

        internal static void Reset()
        {
            sceneLoaded = null;
            pending = null;
            active = new Scene { name = "" };
        }

        internal static void Load()
        {
            string name = pending;
            pending = null;
            active = new Scene { name = name };
            Host.Unload();
            Host.scenes[name]();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
