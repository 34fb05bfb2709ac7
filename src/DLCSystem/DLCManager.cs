/*
 * Keeps a persistent registry of DLC bundles keyed by name, answers where each bundle lives
 * locally and remotely, and loads scenes out of downloaded bundles. Init builds the registry from
 * the dlcConfig resource, while CopyParams supplies the remote base, project name, init mode and
 * debug flag. LoadSceneFromDLC loads the bundle file if needed, then a scene from it, and Update
 * reports combined progress through the caller's callback. Only one progress callback and one
 * completion callback are kept, so a new load request replaces the previous one's.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;


namespace DLCSystem
{
    public class DLCManager : Singleton<DLCManager>
    {
        private string dlcUrl;
        private string projectName;

        private string dlcDir;

        private Dictionary<string, DLCContent> dlcContent = new Dictionary<string, DLCContent>();

        /// <summary>
        /// Each is non-null only while its async operation runs; Update reports whichever one is
        /// set.
        /// </summary>
        private AsyncOperation asyncLoader;
        private AssetBundleCreateRequest asyncFileLoadBundle;
        private System.Action<float> progressAction;
        private System.Action onLoadedAction;

        /// <summary>
        /// True when this request loaded the bundle before the scene, so scene progress is reported
        /// from 0.5 upward.
        /// </summary>
        private bool bundleFileBeenLoaded;

        private int startCounter;

        private bool isDebug = true;

        private InitMode initMode = InitMode.On_Start;

        /// <summary>
        /// Start and OnEnable read initMode, so this must run before whichever of them is meant to
        /// call Init.
        /// </summary>
        public void CopyParams(string dlcUrl, string projectName, InitMode initMode, bool isDebug)
        {
            this.dlcUrl = dlcUrl;
            this.projectName = projectName;
            this.initMode = initMode;
            this.isDebug = isDebug;
        }

        private void Awake()
        {
            Debug.Log("DLCManager start");
            Object.DontDestroyOnLoad(this.gameObject);
        }

        private void Start()
        {
            if (this.initMode == InitMode.On_Start)
            {
                Init();
            }
        }

        private void OnEnable()
        {
            if (this.initMode == InitMode.ON_Enable)
            {
                Init();
            }
        }

        public void Init()
        {
            Debug.Log("DLCManager start");
            // Bundles live under persistentDataPath/dlc, one file per configured name.
            dlcDir = Path.Combine(Application.persistentDataPath, "dlc");

            DLCConfig dlcConfig = Resources.Load<DLCConfig>("dlcConfig");

            // Without the config asset the existing registry is left unchanged.
            if (dlcConfig != null)
            {
                this.dlcContent.Clear();
                foreach (var node in dlcConfig.dlcList)
                {
                    string path = Path.Combine(this.dlcDir, node.name);
                    DLCContent content = new DLCContent(node.name, path);
                    // Dictionary.Add throws on a repeated key, so each name in dlcList must be
                    // unique.
                    this.dlcContent.Add(node.name, content);
                }
            }
        }

        void Update()
        {
            if (this.asyncFileLoadBundle != null && this.progressAction != null)
            {
                // Bundle loading fills 0 to 0.5; the scene then fills 0.5 to 1 after a bundle
                // load, or 0 to 1 if the bundle was already in memory. Example: scene progress 0.6
                // after a bundle load reports 0.5 + 0.3 = 0.8.
                float progress = asyncFileLoadBundle.progress * 0.5f;
                this.progressAction(progress);
            }
            else if (this.asyncLoader != null && this.progressAction != null)
            {
                float progress = 0;

                if (this.bundleFileBeenLoaded)
                {
                    progress = 0.5f + this.asyncLoader.progress * 0.5f;
                }
                else
                {
                    progress = this.asyncLoader.progress;

                }
                this.progressAction(progress);
            }
        }

        public DLCContent FoundDLC(string bundleName)
        {
            DLCContent dlc;

            if (this.dlcContent.TryGetValue(bundleName, out dlc))
            {
                return dlc;
            }

            return null;
        }

        /// <summary>
        /// Unknown names give false here and in IsDLCLoaded, and an empty string from GetDLCPath,
        /// rather than throwing.
        /// </summary>
        public bool IsDLCDownloaded(string bundleName)
        {
            DLCContent dlc = this.FoundDLC(bundleName);

            if (dlc == null)
            {
                return false;
            }

            return dlc.IsDownloaded;
        }

        public bool IsDLCLoaded(string bundleName)
        {
            DLCContent dlc = this.FoundDLC(bundleName);

            if (dlc == null)
            {
                return false;
            }

            return dlc.IsLoaded;
        }

        public string GetDLCUrl(string bundleName)
        {
            // The platform suffix is fixed; debug mode does not use dlcUrl at all.
            string platform = "Android";

            if (this.isDebug)
            {
                string fullPath = Path.GetFullPath(Path.Combine("AssetBundles_Editor", bundleName));
                return @"file://" + fullPath;
            }

            // Example: dlcUrl base, projectName game and bundle part1 give
            // base/game/part1_Android.
            return this.dlcUrl + "/" + this.projectName + "/" + bundleName + "_" + platform;
        }

        public string GetDLCPath(string bundleName)
        {
            DLCContent dlc = this.FoundDLC(bundleName);

            if (dlc == null)
            {
                return string.Empty;
            }

            return dlc.Path;
        }

        public bool LoadSceneFromDLC(string dlcName, string sceneName, System.Action onLoaded = null, System.Action<float> progressAction = null)
        {
            return this.LoadScene(dlcName, sceneName, onLoaded, progressAction, false);
        }

        /// <summary>
        /// Returns false when the bundle is unknown, not on disk, or loaded with no scenes; true
        /// means an async load was started, not that it succeeded.
        /// </summary>
        private bool LoadScene(string dlcName, string sceneName, System.Action onLoaded, System.Action<float> progressAction, bool bundleIsLoaded)
        {
            DLCContent dlc = this.FoundDLC(dlcName);

            if (dlc == null)
            {
                return false;
            }

            if (!dlc.IsDownloaded)
            {
                return false;
            }

            this.progressAction = progressAction;
            this.onLoadedAction = onLoaded;

            // The recursive call made after a bundle load passes true here.
            this.bundleFileBeenLoaded = bundleIsLoaded;

            if (dlc.IsLoaded)
            {
                string[] allScenePaths = dlc.AssetBundle.GetAllScenePaths();

                // The first scene path containing sceneName as a substring is used; if none
                // matches, the bundle's first scene is loaded instead.
                int index = Array.FindIndex(allScenePaths, str => str.IndexOf(sceneName) != -1);

                if (index != -1)
                {
                    StartCoroutine(asyncLoadDLCScene(allScenePaths[index], dlc));
                    return true;
                }
                else if (allScenePaths.Length > 0)
                {
                    StartCoroutine(asyncLoadDLCScene(allScenePaths[0], dlc));
                    return true;
                }
            }
            else
            {
                // Loads the bundle first, then re-enters LoadScene with bundleIsLoaded true so it
                // takes the loaded branch. If the bundle fails to load, nothing further happens
                // and onLoaded is never called.
                StartCoroutine(asyncLoadDLCBundle(dlc, b =>
                {
                    if (b)
                    {
                        LoadScene(dlcName, sceneName, onLoaded, progressAction, true);
                    }
                }));

                return true;
            }


            return false;
        }

        private IEnumerator asyncLoadDLCScene(string scenePath, DLCContent foundDlc)
        {
            this.asyncLoader = SceneManager.LoadSceneAsync(scenePath);
            yield return this.asyncLoader;
            this.asyncLoader = null;

            // Unload(false) releases the bundle but keeps objects already loaded from it, so the
            // new scene stays intact.
            foundDlc.AssetBundle.Unload(false);

            // Waits one more frame before invoking the completion callback.
            yield return null;

            if (this.onLoadedAction != null)
            {
                this.onLoadedAction();
            }
        }

        private IEnumerator asyncLoadDLCBundle(DLCContent foundDlc, System.Action<bool> onFinish)
        {
            this.asyncFileLoadBundle = AssetBundle.LoadFromFileAsync(foundDlc.Path);

            yield return this.asyncFileLoadBundle;

            foundDlc.AssetBundle = this.asyncFileLoadBundle.assetBundle;

            // Cleared right after loading so Update switches to reporting scene progress.
            this.asyncFileLoadBundle = null;

            if (foundDlc.AssetBundle != null)
            {
                onFinish(true);
            }
            else
            {
                onFinish(false);
            }
        }
    }
}
