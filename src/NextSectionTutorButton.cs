/*
 * Button handler that starts tutorial section indexOfTutorial and, when isSpownPosition is set,
 * moves the player car to that section's start position.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextSectionTutorButton : MonoBehaviour
{
    public Button NextStepButton;
    public bool isSpownPosition;
    public int indexOfTutorial;
    public bool isStartSection = true;
    public void Start()
    {
        NextStepButton.onClick.AddListener(NextStep);
    }
    public void NextStep()
    {
        TutorController.instance.StartSectionTutor(indexOfTutorial, isStartSection);
        // Runs after StartSectionTutor, so SetCarToPosition uses the newly selected section's
        // start point.
        if (isSpownPosition)
        {
            TutorController.instance.SetCarToPosition(GameManager.Instance.PlayerCar);
            
        }
    }
}
