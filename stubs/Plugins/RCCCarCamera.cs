// Stand-in for the car-physics asset's RCCCarCamera (Realistic Car Controller), written from the
// game's calls only; not the asset's code. A third-person camera: behind and above the player car,
// looking at it.
using UnityEngine;

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    [SerializeField] private float distance = 8f;
    [SerializeField] private float height = 3f;

    /// <summary>
    /// Puts the camera behind and above the player car, looking at it.
    /// </summary>
    public void Init()
    {
        transform.position = playerCar.position - playerCar.forward * distance + Vector3.up * height;
        transform.LookAt(playerCar);
    }

    private void LateUpdate()
    {
        if (playerCar != null)
        {
            Init();
        }
    }
}
