/*
 * Button handler that shows step indexOfTutorial of the current tutorial section; ShowStep also
 * pauses time.
 */
using UnityEngine;
using UnityEngine.UI;
public class NextStepTutorButton : MonoBehaviour
{
    public Button NextStepButton;
    public int indexOfTutorial;
    public void Start()
    {
        NextStepButton.onClick.AddListener(NextStep);
    }
    public void NextStep()
    {
        TutorController.instance.ShowStep(indexOfTutorial);
    }
}
