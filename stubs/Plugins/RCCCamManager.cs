// Stand-in for the car-physics asset's RCCCamManager (Realistic Car Controller), written from the
// game's calls only; not the asset's code. It steps through the camera modes and prints the one
// chosen.
using UnityEngine;

public class RCCCamManager : MonoBehaviour
{
    private enum CameraMode
    {
        TPS,
        FPS,
        Fixed
    }

    public int cameraChangeCount;
    private CameraMode cameraMode;

    /// <summary>
    /// Goes to the next mode, back to the first after the last.
    /// </summary>
    public void ChangeCamera()
    {
        cameraChangeCount++;
        if (cameraChangeCount >= System.Enum.GetValues(typeof(CameraMode)).Length)
        {
            cameraChangeCount = 0;
        }

        cameraMode = (CameraMode)cameraChangeCount;
        print("Camera: " + cameraMode);
    }
}
