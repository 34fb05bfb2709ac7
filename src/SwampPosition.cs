/*
 * Trigger zone that multiplies the player car's Rigidbody velocity by 0.001 on each physics step
 * while a Player-tagged collider stays inside.
 */
using UnityEngine;

public class SwampPosition : MonoBehaviour
{
    private Rigidbody carPlayerRigidbody;
    void Start()
    {
        carPlayerRigidbody = GameManager.Instance.PlayerCar.gameObject.GetComponent<Rigidbody>();
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            // For example, 10 m/s drops to 0.01 m/s after a single step.
            carPlayerRigidbody.velocity *= 0.001f;
        }
    }
}
