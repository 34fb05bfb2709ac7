/*
 * Waits for the winch's AttachTreeAction, then shows step indexOfTutorial, unsubscribes and
 * deactivates itself. From Start onward, a TutorialPosition on the player car holds the car still,
 * and OnDisable removes that component.
 */
using UnityEngine;

public class TutorWinch : MonoBehaviour
{
    [SerializeField]
    private int indexOfTutorial = 2;

    private void Start()
    {
        WinchLogic.instance.AttachTreeAction += NextStep;
        GameManager.Instance.PlayerCar.gameObject.AddComponent<TutorialPosition>();
    }

    private void OnDisable()
    {
        Destroy(GameManager.Instance.PlayerCar.gameObject.GetComponent<TutorialPosition>());
    }

    private void NextStep()
    {
        TutorController.instance.ShowStep(indexOfTutorial);
        // Unsubscribing here keeps later tree attachments from reopening the step.
        WinchLogic.instance.AttachTreeAction -= NextStep;
        gameObject.SetActive(false);
    }
}
