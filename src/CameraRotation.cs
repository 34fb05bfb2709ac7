/*
 * Spins the object about its Y axis at speed degrees per second, or in garage mode eases it toward
 * a fixed -75 degree yaw. InGarage switches the mode and sets speed to 70 or 30, but only the
 * spinning mode reads speed.
 */
using UnityEngine;

public class CameraRotation : MonoBehaviour {


    public float speed;
    Quaternion rightTurn;
    public bool inGarage = false;

    public void InGarage(bool inGarage)
    {
        
        this.inGarage = inGarage;

        if (inGarage)
        {
         speed = 70f;
        }
        else
        {
         speed = 30f;
        }
    }



    // Update is called once per frame
    void Update()
    {
        if (!inGarage)
        {
            // With speed 30 this gives 30 degrees per second. Right-multiplying applies the turn
            // about the object's own axis.
            rightTurn = Quaternion.Euler(0f, Time.deltaTime * speed, 0f);

            transform.rotation = transform.rotation * rightTurn;
            
        } else {
            var garageRotation = Quaternion.Euler(0, -75f, 0);
            // A slerp factor of 5*deltaTime closes a fraction of the gap every frame, so the turn
            // slows as it nears -75.
            transform.rotation = Quaternion.Slerp(transform.rotation, garageRotation, Time.deltaTime * 5f);
        }

    }
}
