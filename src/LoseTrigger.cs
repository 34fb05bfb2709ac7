/*
 * Ends the game with drowning as the cause when a collider whose object is tagged Player enters
 * this trigger.
 */
using UnityEngine;

public class LoseTrigger : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			GameManager.Instance.GameOver(CauseOfDeath.drowning);
		}
	}
}
