// Stand-in for the Unity engine (UnityEngine): EngineHost, the few host-only members (not Unity's) with
// which the host plays the editor's and the player's part: scene and prefab builders, the frame loop,
// trigger/collision/focus events. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Where Debug.Log, print and OpenURL write.
        public static Action<string> Log { get; set; } = Console.WriteLine;

        // build() makes the scene's objects; their Awake/OnEnable run after it returns, in creation order.
        public static void RegisterScene(string name, Action build)
        {
            Runtime.s_SceneBuilders[name] = build;
        }

        // The prefab is built on first use, as a template outside every scene.
        public static void RegisterPrefab(string resourcePath, Func<GameObject> build)
        {
            Runtime.s_PrefabBuilders[resourcePath] = build;
            Runtime.s_Prefabs.Remove(resourcePath);
        }

        public static GameObject Prefab(string resourcePath)
        {
            if (Runtime.s_Prefabs.TryGetValue(resourcePath, out GameObject prefab))
            {
                return prefab;
            }
            if (!Runtime.s_PrefabBuilders.TryGetValue(resourcePath, out Func<GameObject> build))
            {
                return null;
            }
            prefab = Runtime.BuildPrefab(build);
            prefab.m_ResourcePath = resourcePath;
            Runtime.s_Prefabs[resourcePath] = prefab;
            return prefab;
        }

        // Loads a registered scene at once (the start; SceneManager.LoadSceneAsync waits for the frame's end).
        public static void LoadScene(string name)
        {
            Runtime.UseMainThreadContext();
            string sceneName = Runtime.FindSceneName(name);
            if (sceneName == null)
            {
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            }
            Runtime.LoadSceneNow(sceneName, null);
        }

        // Runs n frames of 0.02 s each.
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Runtime.Frame();
            }
        }

        // A GameObject by its hierarchy path ("Canvas/Garage/StartButton"), inactive ones included;
        // "Name[n]" takes the n-th (0-based) object of that name at that level.
        public static GameObject Find(string path)
        {
            List<GameObject> level = Runtime.Roots();
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                string name = part;
                int index = 0;
                int bracket = part.IndexOf('[');
                if (bracket >= 0 && part.EndsWith("]"))
                {
                    name = part.Substring(0, bracket);
                    index = int.Parse(part.Substring(bracket + 1, part.Length - bracket - 2));
                }
                found = null;
                foreach (GameObject candidate in level)
                {
                    if (candidate.name == name && index-- == 0)
                    {
                        found = candidate;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                level = new List<GameObject>();
                foreach (Transform child in found.transform.m_Children)
                {
                    level.Add(child.gameObject);
                }
            }
            return found;
        }

        // kind is "Enter", "Stay" or "Exit": a gets OnTrigger<kind>(b's collider) and b gets a's.
        public static void SendTrigger(string kind, GameObject a, GameObject b)
        {
            Runtime.UseMainThreadContext();
            Collider colliderA = a.GetComponentInChildren<Collider>();
            Collider colliderB = b.GetComponentInChildren<Collider>();
            if (!Touchable(a, colliderA) || !Touchable(b, colliderB))
            {
                return;
            }
            Runtime.SendToObject(a, "OnTrigger" + kind, colliderB);
            Runtime.SendToObject(b, "OnTrigger" + kind, colliderA);
        }

        // target gets OnCollisionEnter with a contact at point; there is no other body, so the
        // Collision names the target itself.
        public static void SendCollision(GameObject target, Vector3 point)
        {
            Runtime.UseMainThreadContext();
            if (Touchable(target, target.GetComponentInChildren<Collider>()))
            {
                Runtime.SendToObject(target, "OnCollisionEnter", new Collision(target, point));
            }
        }

        // As in Unity, an object inactive in the hierarchy (its collider is not found then) or with
        // its collider disabled gets no trigger or collision message.
        private static bool Touchable(GameObject go, Collider collider)
        {
            if (collider != null && collider.enabled)
            {
                return true;
            }
            Log("no message: " + go.name + " is inactive or its collider is off");
            return false;
        }

        public static void SendFocus(bool focus)
        {
            Runtime.UseMainThreadContext();
            Runtime.SendToAllLive("OnApplicationFocus", focus);
        }

        public static void SetPersistentDataPath(string path)
        {
            Application.s_PersistentDataPath = Path.GetFullPath(path);
            PlayerPrefs.Unload();
        }

        // For tests: destroys every object and clears time, input, coroutines, caches and sceneLoaded
        // subscribers; registrations and built prefabs stay.
        public static void Reset()
        {
            Runtime.Reset();
            Input.Reset();
        }
    }
}
