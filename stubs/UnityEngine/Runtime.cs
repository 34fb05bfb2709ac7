// Stand-in for the Unity engine (UnityEngine): the runtime behind the objects: the live object lists,
// lifecycle messages found by reflection, the frame loop, destruction and scene loading. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        // Live scene objects and components in creation order (prefab templates are not listed).
        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<Component> s_Components = new List<Component>();

        // While above zero, Awake/OnEnable wait (a scene build or an Instantiate copy is running).
        private static int s_DeferDepth;
        // While above zero, new GameObjects are prefab templates.
        private static int s_PrefabDepth;

        private static readonly List<KeyValuePair<Object, double>> s_PendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        private static readonly List<AsyncOperation> s_PendingOperations = new List<AsyncOperation>();

        internal static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        private static readonly Dictionary<(Type, string, int), MethodInfo> s_MethodCache = new Dictionary<(Type, string, int), MethodInfo>();

        private static readonly MainThreadContext s_Context = new MainThreadContext();

        internal static Scene s_ActiveScene;

        internal static bool BuildingPrefab
        {
            get { return s_PrefabDepth > 0; }
        }

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void Register(Component component)
        {
            s_Components.Add(component);
        }

        // Host calls make the engine's synchronization context current, so that callbacks posted from
        // other threads (e.g. WebClient events) run on the frame loop, as Unity's context does.
        internal static void UseMainThreadContext()
        {
            if (SynchronizationContext.Current != s_Context)
            {
                SynchronizationContext.SetSynchronizationContext(s_Context);
            }
        }

        // ---- Messages ----

        // The most derived method of that name (private included) taking argCount parameters, or none.
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_MethodCache.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = method.GetParameters().Length;
                    if (count == argCount || (count == 0 && found == null))
                    {
                        found = method;
                        if (count == argCount)
                        {
                            break;
                        }
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_MethodCache[key] = found;
            return found;
        }

        // Calls a message if the target has it; a script's exception is printed and the engine goes on.
        internal static object Send(object target, string name, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), name, args.Length);
            if (method == null)
            {
                return null;
            }
            return Call(target, method, method.GetParameters().Length == 0 ? null : args);
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // ---- Lifecycle ----

        internal static bool IsLive(Component c)
        {
            return !c.m_Destroyed && c.m_GameObject.activeInHierarchy && c.IsEnabledFlag;
        }

        // Brings one component's Awake/OnEnable/OnDisable calls in line with its current state.
        internal static void Refresh(Component c)
        {
            if (s_DeferDepth > 0 || c.m_GameObject.m_IsTemplate || c.m_Destroyed)
            {
                return;
            }
            GameObject go = c.m_GameObject;
            if (!c.m_Awoken && go.activeInHierarchy)
            {
                c.m_Awoken = true;
                Send(c, "Awake");
            }
            bool live = IsLive(c);
            if (live && !c.m_EnableCalled)
            {
                c.m_EnableCalled = true;
                Send(c, "OnEnable");
            }
            else if (!live && c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                Send(c, "OnDisable");
            }
            if (!go.activeInHierarchy && c is MonoBehaviour behaviour)
            {
                Coroutines.Stop(behaviour, co => true);
            }
        }

        // Refreshes a GameObject and its children, depth first (after SetActive or a reparent).
        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        internal static void BeginDefer()
        {
            s_DeferDepth++;
        }

        // Ends a deferred section; at the outermost one the waiting components (all, or only those
        // given) get Awake/OnEnable in creation order.
        internal static void EndDefer(IEnumerable<Component> only = null)
        {
            s_DeferDepth--;
            if (s_DeferDepth == 0)
            {
                foreach (Component c in new List<Component>(only ?? s_Components))
                {
                    Refresh(c);
                }
            }
        }

        internal static GameObject BuildPrefab(Func<GameObject> build)
        {
            s_PrefabDepth++;
            try
            {
                return build();
            }
            finally
            {
                s_PrefabDepth--;
            }
        }

        // ---- Searches ----

        internal static IEnumerable<Object> FindActive(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in s_GameObjects.ToArray())
                {
                    if (!go.m_Destroyed && go.activeInHierarchy)
                    {
                        yield return go;
                    }
                }
                yield break;
            }
            foreach (Component c in s_Components.ToArray())
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy)
                {
                    yield return c;
                }
            }
        }

        internal static List<GameObject> Roots()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in s_GameObjects)
            {
                if (!go.m_Destroyed && go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        // ---- Destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                CollectTree(go, tree);
                // A script's OnDisable/OnDestroy may destroy part of the tree itself: those are skipped.
                foreach (GameObject member in tree)
                {
                    foreach (Component c in member.m_Components.ToArray())
                    {
                        if (!c.m_Destroyed)
                        {
                            Disable(c);
                        }
                    }
                }
                foreach (GameObject member in tree)
                {
                    foreach (Component c in member.m_Components.ToArray())
                    {
                        if (!c.m_Destroyed && c.m_Awoken)
                        {
                            Send(c, "OnDestroy");
                        }
                    }
                }
                go.transform.SetParentRaw(null);
                foreach (GameObject member in tree)
                {
                    if (member.m_Destroyed)
                    {
                        continue;
                    }
                    foreach (Component c in member.m_Components)
                    {
                        s_Components.Remove(c);
                        c.m_Destroyed = true;
                    }
                    s_GameObjects.Remove(member);
                    member.m_Destroyed = true;
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                Disable(c);
                if (c.m_Awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.m_GameObject.m_Components.Remove(c);
                s_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void Disable(Component c)
        {
            if (c is MonoBehaviour behaviour)
            {
                Coroutines.Stop(behaviour, co => true);
                Coroutines.CancelInvoke(behaviour);
            }
            if (c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                Send(c, "OnDisable");
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                CollectTree(child.gameObject, tree);
            }
        }

        private static void RunPendingDestroys()
        {
            Predicate<KeyValuePair<Object, double>> due = pending => pending.Value <= Time.s_Time + 1e-6;
            List<KeyValuePair<Object, double>> destroys = s_PendingDestroys.FindAll(due);
            s_PendingDestroys.RemoveAll(due);
            foreach (KeyValuePair<Object, double> pending in destroys)
            {
                DestroyNow(pending.Key);
            }
        }

        // ---- Operations that finish on a later frame (asset bundle loads) ----

        internal static void CompleteNextFrame(AsyncOperation operation)
        {
            operation.m_DueFrame = Time.frameCount + 1;
            s_PendingOperations.Add(operation);
        }

        private static void RunPendingOperations()
        {
            foreach (AsyncOperation operation in s_PendingOperations.ToArray())
            {
                if (operation.m_DueFrame <= Time.frameCount)
                {
                    s_PendingOperations.Remove(operation);
                    operation.Complete();
                }
            }
        }

        // ---- Scenes ----

        internal static string FindSceneName(string nameOrPath)
        {
            if (s_SceneBuilders.ContainsKey(nameOrPath))
            {
                return nameOrPath;
            }
            string fileName = System.IO.Path.GetFileNameWithoutExtension(nameOrPath);
            return s_SceneBuilders.ContainsKey(fileName) ? fileName : null;
        }

        internal static void QueueSceneLoad(string name, AsyncOperation operation)
        {
            s_PendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, operation));
        }

        // Destroys everything not kept by DontDestroyOnLoad, builds the scene, runs Awake/OnEnable,
        // then raises sceneLoaded.
        internal static void LoadSceneNow(string name, AsyncOperation operation)
        {
            foreach (GameObject root in Roots())
            {
                if (!root.m_DontDestroyOnLoad)
                {
                    DestroyNow(root);
                }
            }
            // Unlike Unity, where a scene's path is wherever its asset sits in the project, this
            // stub always builds the path from the folder Assets/Scenes and the scene name.
            s_ActiveScene = new Scene(name, "Assets/Scenes/" + name + ".unity", true);
            BeginDefer();
            try
            {
                s_SceneBuilders[name]();
            }
            finally
            {
                EndDefer();
            }
            SceneManager.RaiseSceneLoaded(s_ActiveScene, LoadSceneMode.Single);
            if (operation != null)
            {
                operation.Complete();
            }
        }

        private static void RunPendingLoads()
        {
            while (s_PendingLoads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = s_PendingLoads[0];
                s_PendingLoads.RemoveAt(0);
                LoadSceneNow(load.Key, load.Value);
            }
        }

        // ---- The frame ----

        internal static void Frame()
        {
            UseMainThreadContext();
            Input.BeginFrame();
            Time.BeginFrame();

            RunPendingOperations();
            RunStarts();
            Time.s_FixedAccumulator += Time.s_DeltaTime;
            while (Time.s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                Time.s_FixedAccumulator -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // Rigidbody in this stub moves itself in its own FixedUpdate, so it is stepped
                // here among the scripts in creation order. In Unity, the physics step runs after
                // all scripts' FixedUpdate calls.
                CallAll("FixedUpdate");
                Time.deltaTime = frameDelta;
            }
            RunStarts();
            CallAll("Update");
            s_Context.RunPosted();
            Coroutines.RunInvokes();
            Coroutines.Resume(false);
            CallAll("LateUpdate");
            Coroutines.Resume(true);
            RunPendingDestroys();
            RunPendingLoads();

            Input.EndFrame();
        }

        // Start, once, for every live component that has not started yet.
        private static void RunStarts()
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (!c.m_Started && IsLive(c) && c.m_Awoken)
                {
                    c.m_Started = true;
                    object result = Send(c, "Start");
                    if (result is System.Collections.IEnumerator routine && c is MonoBehaviour behaviour)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
        }

        private static void CallAll(string message)
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (c.m_Started && IsLive(c))
                {
                    Send(c, message);
                }
            }
        }

        // Sends a message to every component of the object (disabled ones included, as Unity does for
        // trigger and collision messages) while the object is active.
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!c.m_Destroyed)
                {
                    Send(c, message, arg);
                }
            }
        }

        internal static void SendToAllLive(string message, object arg)
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (IsLive(c))
                {
                    Send(c, message, arg);
                }
            }
        }

        // ---- Reset (tests) ----

        internal static void Reset()
        {
            foreach (GameObject root in Roots())
            {
                DestroyNow(root);
            }
            s_PendingDestroys.Clear();
            s_PendingLoads.Clear();
            s_PendingOperations.Clear();
            Coroutines.Clear();
            s_Context.Clear();
            s_ActiveScene = default(Scene);
            SceneManager.ClearSubscribers();
            Resources.ClearCache();
            PlayerPrefs.Unload();
            Time.Reset();
        }

        // The synchronization context of the frame loop: posted callbacks run once a frame, after Update.
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly Queue<KeyValuePair<SendOrPostCallback, object>> m_Posted = new Queue<KeyValuePair<SendOrPostCallback, object>>();

            /// <summary>
            /// Only Post is overridden. A Send from another thread therefore runs the callback at
            /// once on that calling thread, through the base SynchronizationContext. Unity's
            /// context instead waits until the main thread has run it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                lock (m_Posted)
                {
                    m_Posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                }
            }

            internal void RunPosted()
            {
                while (true)
                {
                    KeyValuePair<SendOrPostCallback, object> item;
                    lock (m_Posted)
                    {
                        if (m_Posted.Count == 0)
                        {
                            return;
                        }
                        item = m_Posted.Dequeue();
                    }
                    try
                    {
                        item.Key(item.Value);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            internal void Clear()
            {
                lock (m_Posted)
                {
                    m_Posted.Clear();
                }
            }
        }
    }
}
