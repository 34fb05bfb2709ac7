/*
 * Completes the current mission through the game manager's task controller each time a
 * Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class FinishMission : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			GameManager.Instance.TaskController.CompleteMission();
		}
	}
}
