/*
 * Placed in a scene to create the DLCManager singleton and pass it this component's serialized
 * settings. Only the first creator configures it; later ones find the singleton awake and their
 * settings are not applied.
 */
using UnityEngine;

namespace DLCSystem
{
    public class DLCManagerCreator : MonoBehaviour
    {
        [SerializeField]
        private string dlcUrl;

        [SerializeField]
        private string projectName;

        [SerializeField]
        private bool isDebug = true;

        [SerializeField]
        private InitMode initMode = InitMode.On_Start;

        private void Awake()
        {
            if (!Singleton<DLCManager>.IsAwake)
            {
                Singleton<DLCManager>.Activate();
                Singleton<DLCManager>.Instance.CopyParams(this.dlcUrl, this.projectName, this.initMode, this.isDebug);
            }
        }
    }
}
