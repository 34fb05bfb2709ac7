/*
 * Hides this object's mesh while a Player-tagged collider is inside its trigger, and shows the
 * mesh again when that collider leaves.
 */
using UnityEngine;

public class PlayerCloseToTarget : MonoBehaviour {

    MeshRenderer mesh;

    private void Start()
    {
        mesh = GetComponent<MeshRenderer>();
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            // With several player colliders, the first one to exit shows the mesh again even if
            // others are still inside.
            mesh.enabled = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            mesh.enabled = true;
        }
    }
}
