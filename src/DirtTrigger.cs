/*
 * Marks the player car's offroad controller as in dirt while a Player-tagged trigger collider is
 * inside this volume, and clears the flag on exit. The flag is written to the game manager's
 * player car, not to the collider that entered.
 */
using System.Collections;
using UnityEngine;

public class DirtTrigger : MonoBehaviour {

    public float timeCount = 0.5f;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Only the player's trigger colliders count; its solid colliders pass through without
            // effect.
            if (other.isTrigger)
            {
                GameManager.Instance.PlayerCar.GetComponent<OffroadCarController>().inDirt = true;
              
            }
        }
    }

    IEnumerator BrakeCar(RCC_CarControllerV3 car)
    {
        float speed = car.speed;
        float count = 0f;
        Rigidbody rb = car.GetComponent<Rigidbody>();
        // Velocity multiplier applied every frame. For example, a speed of 50 gives 0.15.
        float koefSpeed = (car.speed * 0.3f) / 100;
        // The assignment also lowers maxspeed by a factor of 1.2, for example from 120 to 100.
        float targetSpeed = car.maxspeed = car.maxspeed / 1.2f;

        // With speed 50 and timeCount 0.5, the loop runs 101 frames before count exceeds 50.
        while(count <= speed)
        {
            yield return new WaitForEndOfFrame();

            car.speed = Mathf.SmoothStep(car.speed, targetSpeed, Time.time / 5f);

            count += timeCount;
            rb.velocity = rb.velocity * koefSpeed;
        }
    }

    /// <summary>
    /// Stay re-sets the flag on every physics step while inside, so an exit from an overlapping
    /// volume that cleared it is undone on the next step.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            if (other.isTrigger)
            {
                GameManager.Instance.PlayerCar.GetComponent<OffroadCarController>().inDirt = true;
  
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            if (other.isTrigger)
            {
                // Exit clears the flag whatever other volumes the car is still in.
                GameManager.Instance.PlayerCar.GetComponent<OffroadCarController>().inDirt = false;
            }
        }
    }
}
