// Stand-in for the Unity engine (UnityEngine): Application (save folder, bundle identifier, OpenURL
// printing the address). Not Unity's code.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "com.game.offroad");

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }

        public static string identifier
        {
            get { return "com.game.offroad"; }
        }

        // No browser or store here: the address is printed.
        public static void OpenURL(string url)
        {
            EngineHost.Log("OpenURL: " + url);
        }
    }
}
