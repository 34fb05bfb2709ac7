// Stand-in for the Unity engine (UnityEngine.SceneManagement): Scene, LoadSceneMode and SceneManager,
// loading the scenes the host registered. Not Unity's code.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal Scene(string name, string path, bool isLoaded)
        {
            this.name = name;
            this.path = path;
            this.isLoaded = isLoaded;
        }

        public string name { get; }

        public string path { get; }

        public bool isLoaded { get; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return Runtime.s_ActiveScene;
        }

        // Loads at the end of the frame; a path is matched by its file name without extension.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            string name = Runtime.FindSceneName(sceneName);
            if (name == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                // An unregistered scene logs Unity's error but still returns an operation here,
                // where Unity's LoadSceneAsync returns null.
                return operation;
            }
            Runtime.QueueSceneLoad(name, operation);
            return operation;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded == null)
            {
                return;
            }
            foreach (Delegate handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    ((Action<Scene, LoadSceneMode>)handler)(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ClearSubscribers()
        {
            sceneLoaded = null;
        }
    }
}
