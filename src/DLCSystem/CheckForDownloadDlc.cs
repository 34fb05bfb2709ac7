/*
 * Shows or hides a download button depending on whether a named DLC bundle file is already on
 * disk, asking the DLCManager singleton. The check runs from Start or OnEnable according to
 * initMode, or only when Init is called directly if initMode is Other.
 */
using UnityEngine;

namespace DLCSystem
{
    public class CheckForDownloadDlc : MonoBehaviour
    {
        [SerializeField] private GameObject downloadButton;
        [SerializeField]
        private string bundleName = "testgamescene";

        [SerializeField]
        private InitMode initMode = InitMode.On_Start;

        public string BundleName
        {
            set
            {
                this.bundleName = value;
            }
            get { return this.bundleName; }
        }

        private void Start()
        {
            if (this.initMode == InitMode.On_Start)
                Init();
        }

        private void OnEnable()
        {
            if (this.initMode == InitMode.ON_Enable)
            {
                Init();
            }
        }

        /// <summary>
        /// A non-empty argument replaces the stored bundle name before the check; null or empty
        /// keeps the current one.
        /// </summary>
        public void Init(string bundleName = null)
        {
            if (!string.IsNullOrEmpty(bundleName))
            {
                this.bundleName = bundleName;
            }

            // Names DLCManager does not know count as not downloaded, so the button shows if its
            // list has not been built yet.
            bool isDownloaded = Singleton<DLCManager>.Instance.IsDLCDownloaded(this.bundleName);

            if (downloadButton != null)
                this.downloadButton.SetActive(!isDownloaded);
        }

        private enum InitMode
        {
            ON_Enable = 0,
            On_Start = 1,
            Other = 2
        }
    }
}
