/*
 * Zeroes its object's Rigidbody velocity every frame, and removes itself at Start when the object
 * has no Rigidbody.
 */
using UnityEngine;
public class TutorialPosition : MonoBehaviour
{
    Rigidbody rb;
    public void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        if (rb == null)
            Destroy(this);
    }

    private void Update()
    {
        if (rb)
        {
            rb.velocity = Vector3.zero;
        }
    }
}
