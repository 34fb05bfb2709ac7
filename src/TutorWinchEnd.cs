/*
 * When a collider whose first child BoxCollider is tagged Player enters, this trigger removes the
 * TutorialPosition lock from the player car and shows step indexOfTutorial. It then disables its
 * own BoxCollider, so it fires only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorWinchEnd : MonoBehaviour
{
    [SerializeField]
    private int indexOfTutorial = 3;
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInChildren<BoxCollider>())
        {
            if (other.GetComponentInChildren<BoxCollider>().CompareTag("Player"))
            {
                Destroy(GameManager.Instance.PlayerCar.gameObject.GetComponent<TutorialPosition>());
                ShowTutor(indexOfTutorial);
                this.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    private static void ShowTutor(int index)
    {
        Debug.Log("DDDDDDD" + index);
        TutorController.instance.ShowStep(index);
    }
}
