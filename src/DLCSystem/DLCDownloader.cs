/*
 * Downloads one DLC bundle file with WebClient, shows progress in optional UI elements, and can
 * then load the file as an AssetBundle. Start resolves the source URL and target path through
 * DLCManager, DownloadFile starts the async transfer, and the WebClient callbacks record progress
 * and set the downloading, finished and isCanceled flags that Update turns into UI changes each
 * frame. When loadBundle is on, a successful download is followed by LoadCurrentBundle, which
 * stores the bundle on the shared DLCContent and then calls FinishLoading. Every UI reference is
 * checked for null before use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.IO;
using System.ComponentModel;
using System.Collections;
using UnityEngine.Events;

namespace DLCSystem
{
    public class DLCDownloader : MonoBehaviour
    {
        /// <summary>
        /// Key into DLCManager's DLC list; it selects the URL, the save path and the DLCContent.
        /// </summary>
        [Header("Informations")]
        public string bundleName = "";

        /// <summary>
        /// When set, Start begins the download right after the paths are prepared.
        /// </summary>
        public bool onStart;

        /// <summary>
        /// When set, the finished UI waits until the downloaded file has also been loaded as an
        /// AssetBundle.
        /// </summary>
        public bool loadBundle;

        [Header("Display")]
        public Slider progressBar;
        public Text progressText;
        public Text bytesText;
        [Header("Options")]
        public bool showBytes = true;

        [Header("Finish")]
        public GameObject finishedButton;
        public GameObject downloadButton;
        public GameObject downloadFrame;

        [Header("Events")]
        public UnityEvent onBundleLoaded;
        public UnityEvent onError;
        public UnityEvent onDownloaded;
        public UnityEvent onStartLoaded;

        private string uri;
        /// <summary>
        /// Percent from 0 to 100, written by the progress callback and read by Update.
        /// </summary>
        private float progress;
        /// <summary>
        /// Preformatted kilobyte counter such as 2500 / 10000, written by the progress callback.
        /// </summary>
        private string bytes = "";

        /// <summary>
        /// These flags drive Update: downloading shows transfer progress, finished triggers the
        /// one-time end-of-download UI, loadingBundle shows unpack progress.
        /// </summary>
        private bool downloading;
        private bool finished;
        private bool loadingBundle;
        /// <summary>
        /// Directory and file name split from DLCManager's path in Start; DownloadFile and the
        /// completion handler rebuild the full path from them.
        /// </summary>
        private string savePath;
        private string fileName;

        private DLCContent currentDLC;
        private AssetBundleCreateRequest bundleRequest;

        private void Start()
        {
            Debug.Log("DLCDownloader start");
            // Download percentages and bundle progress scaled by 100 both go straight into the
            // bar, so its range is forced to 0–100.
            if (progressBar != null && progressBar.maxValue != 100f)
            {
                progressBar.maxValue = 100f;
            }

            if (progressBar != null)
            {
                progressBar.value = 0;
            }

            currentDLC = DLCManager.Instance.FoundDLC(bundleName);
            uri = DLCManager.Instance.GetDLCUrl(bundleName);
            string path = DLCManager.Instance.GetDLCPath(bundleName);
            // An unknown bundle name gives an empty path, so setup stops here and the automatic
            // download never starts.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            this.fileName = Path.GetFileName(path);

            this.savePath = Path.GetDirectoryName(path);

            DirectoryInfo dirInfo = new DirectoryInfo(this.savePath);
            if (!dirInfo.Exists)
            {
                Directory.CreateDirectory(this.savePath);
            }

            if (onStart)
            {
                DownloadFile();
            }
        }

        public void DownloadFile()
        {
            if (downloadButton != null)
            {
                downloadButton.SetActive(false);
            }

            if (downloadFrame != null)
            {
                downloadFrame.SetActive(true);
            }

            if (this.onStartLoaded != null)
            {
                this.onStartLoaded.Invoke();
            }

            // Reset so a cancel from an earlier attempt does not mark this new download as
            // canceled; a fresh client is created per call and disposed in the completion handler.
            isCanceled = false;
            client = new WebClient();
            downloading = true;

            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCompleted);
            // The transfer writes directly to the final path, which is why the cancel and error
            // paths delete that file.
            client.DownloadFileAsync(new System.Uri(uri), savePath + "/" + fileName);
        }

        private void Update()
        {
            if (downloading)
            {
                if (progressBar != null)
                {
                    progressBar.value = progress;
                }
                if (progressText != null)
                {
                    progressText.text = progress.ToString() + "% ";
                }
                if (showBytes && bytesText != null)
                {
                    bytesText.text = "Recieved : " + bytes + " kb";
                }
            }

            // finished is cleared inside both branches, so this block runs once per completed or
            // canceled download.
            if (finished)
            {

                if (isCanceled)
                {
                    if (bytesText != null)
                    {
                        this.bytesText.text = "Canceled";
                    }

                    if (progressText != null)
                    {
                        this.progressText.text = "0 %";
                    }

                    this.finished = false;
                }
                else
                {
                    // Without bundle loading the finished button appears now; with it,
                    // FinishLoading shows the button once the bundle has loaded.
                    if (!this.loadBundle)
                    {
                        if (finishedButton != null && !finishedButton.activeSelf)
                        {
                            this.finishedButton.SetActive(true);

                            if (downloadButton != null)
                            {
                                this.downloadButton.SetActive(false);
                            }

                            if (downloadFrame != null)
                            {
                                this.downloadFrame.SetActive(false);
                            }
                        }
                    }

                    if (bytesText != null)
                    {
                        this.bytesText.text = "Recieved : Completed";
                    }

                    if (progressText != null)
                    {
                        this.progressText.text = "100 %";
                    }

                    this.finished = false;

                    // IsDownloaded re-checks the file on disk before the bundle load starts.
                    if (loadBundle && currentDLC != null && currentDLC.IsDownloaded)
                    {
                        StartCoroutine(LoadCurrentBundle());
                    }
                }
            }

            if (this.loadingBundle)
            {
                if (progressBar != null)
                {
                    // Request progress runs 0 to 1; for example 0.456 shows as 45.6 on the bar
                    // and, after the int cast truncates, as 45% in the text.
                    progressBar.value = this.bundleRequest.progress * 100f;
                }

                if (this.progressText != null)
                {
                    int percent = (int)(this.bundleRequest.progress * 100);
                    progressText.text = percent.ToString() + "% ";
                }

                if (this.showBytes && bytesText != null)
                {
                    bytesText.text = "Unpacking...";
                }
            }
        }

        private WebClient client;
        /// <summary>
        /// Set by CancelDownload or OnDisable before the async cancel, so the completion handler
        /// treats the run as canceled whatever error it receives.
        /// </summary>
        private bool isCanceled;

        private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            // A canceled run deletes the partial file and sets finished so Update shows the
            // canceled state; onError is not raised.
            if (isCanceled)
            {
                Debug.Log("Canceled");
                File.Delete(Path.Combine(this.savePath, this.fileName));
                this.downloading = false;
                this.finished = true;
                return;
            }

            if (e.Error == null)
            {
                Debug.Log("Completed");
                this.downloading = false;
                this.finished = true;
                if (this.onDownloaded != null)
                {
                    this.onDownloaded.Invoke();
                }
            }
            else
            {
                // On error finished stays false, so Update shows no completion UI; the partial
                // file is removed and the download button returns for a retry.
                Debug.Log("Download error! Info: " + e.Error.ToString());
                this.downloading = false;

                File.Delete(Path.Combine(this.savePath, this.fileName));

                if (downloadButton != null)
                {
                    downloadButton.SetActive(true);
                }

                if (this.onError != null)
                {
                    this.onError.Invoke();
                }
            }
        }

        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage is an int from 0 to 100, matching the bar range.
            progress = e.ProgressPercentage;

            // Integer division by 1000 gives whole kilobytes: 2,500,000 of 10,000,000 bytes
            // becomes 2500 / 10000.
            this.bytes = (e.BytesReceived / 1000).ToString() + " / " + (e.TotalBytesToReceive / 1000).ToString();
        }

        public void CancelDownload()
        {
            // The flag is set before CancelAsync so it is already true when the completion
            // callback arrives.
            this.isCanceled = true;
            if (client != null)
            {
                client.CancelAsync();
            }
            if (downloadButton != null)
            {
                downloadButton.SetActive(true);
            }
        }

        void OnDisable()
        {
            // Disabling the object cancels a running download the same way, without touching the
            // buttons.
            this.isCanceled = true;
            if (client != null)
            {
                client.CancelAsync();
            }
        }

        IEnumerator LoadCurrentBundle()
        {
            this.bundleRequest = AssetBundle.LoadFromFileAsync(currentDLC.Path);
            loadingBundle = true;
            yield return this.bundleRequest;

            // currentDLC is the same object DLCManager keeps in its dictionary, so storing the
            // bundle here makes DLCManager report it as loaded.
            currentDLC.AssetBundle = this.bundleRequest.assetBundle;
            if (currentDLC.AssetBundle == null)
            {
                // On failure the loading display stops but FinishLoading is skipped, so the
                // finished button and onBundleLoaded do not fire.
                Debug.Log("Failed to load bundle " + currentDLC.Name);
                this.loadingBundle = false;
                yield break;
            }

            this.loadingBundle = false;

            FinishLoading();
        }

        /// <summary>
        /// Final UI state after the bundle has loaded; it shows the finished button regardless of
        /// its current state and raises onBundleLoaded last.
        /// </summary>
        void FinishLoading()
        {
            if (progressBar != null)
            {
                progressBar.value = 100f;
            }

            if (progressText != null)
            {
                progressText.text = "100% ";
            }

            if (showBytes && bytesText != null)
            {
                bytesText.text = "Completed!";
            }

            if (finishedButton != null)
            {
                finishedButton.SetActive(true);
            }

            if (downloadButton != null)
            {
                downloadButton.SetActive(false);
            }

            if (downloadFrame != null)
            {
                downloadFrame.SetActive(false);
            }


            if (this.onBundleLoaded != null)
            {
                this.onBundleLoaded.Invoke();
            }
        }
    }
}
