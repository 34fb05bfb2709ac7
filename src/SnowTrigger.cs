/*
 * Sets inDirt on the entering Player collider's own offroad controller while it is inside this
 * volume, and clears it on exit. Unlike the dirt volume, this one does not require the collider to
 * be a trigger.
 */
using UnityEngine;


public class SnowTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // The component is looked up on the collider's object, so the tagged collider must
            // share its object with the controller.
            other.GetComponent<OffroadCarController>().inDirt = true;
        }
    }

    /// <summary>
    /// Re-asserted on every physics step while inside.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<OffroadCarController>().inDirt = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<OffroadCarController>().inDirt = false;
        }
    }
}
