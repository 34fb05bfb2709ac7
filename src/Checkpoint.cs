/*
 * On the first entry of a Player-tagged collider, activates the next target object and deactivates
 * this checkpoint, so checkpoints can lead one to the next.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    [SerializeField]
    private Transform newTarget;
    /// <summary>
    /// Ensures the next target is activated at most once, even if this object is enabled again.
    /// </summary>
    private bool reached = false;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !reached)
        {
            reached = true;
            newTarget.gameObject.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
