// Stand-in for the Unity engine (UnityEngine): AssetBundle. A bundle here is a text file listing the
// scene paths it holds, one a line. Not Unity's code.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private string[] m_ScenePaths;

        // Completes on the next frame; assetBundle stays null when the file is missing.
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            request.m_OnComplete = () => request.assetBundle = Read(path);
            Runtime.CompleteNextFrame(request);
            return request;
        }

        private static AssetBundle Read(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var scenes = new List<string>();
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length > 0)
                {
                    scenes.Add(line.Trim());
                }
            }
            return new AssetBundle { name = Path.GetFileName(path), m_ScenePaths = scenes.ToArray() };
        }

        public string[] GetAllScenePaths()
        {
            return (string[])m_ScenePaths.Clone();
        }

        // The bundle object is destroyed (== null afterwards), as in Unity.
        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
