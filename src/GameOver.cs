/*
 * Ends the game with drowning as the cause whenever an object tagged Player enters this trigger.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            GameManager.Instance.GameOver(CauseOfDeath.drowning);
        }
    }
}
