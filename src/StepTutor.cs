/*
 * A single tutorial step. OnStep writes the localized Description into StepText and shows the
 * canvas and step objects, and OffStep hides them again.
 */
using UnityEngine;
using UnityEngine.UI;
using GM.Localization;

[System.Serializable]
public class StepTutor
{
    public string Name;
    public string Description;
    public Text StepText;
    public GameObject GameObjectCanvas;
    public GameObject[] GameObjectsStep;
    public Button CloseButton;

    public void OnStep()
    {
        // Description holds a localization key, not display text.
        StepText.text = LocalizationService.Instance.GetTextByKey(Description);
        GameObjectCanvas.SetActive(true);
        foreach (var step in GameObjectsStep)
        {
            step.SetActive(true);
        }
    }
    /// <summary>
    /// StepText keeps its last text, so the next OnStep overwrites it.
    /// </summary>
    public void OffStep()
    {
        GameObjectCanvas.SetActive(false);
        foreach (var step in GameObjectsStep)
        {
            step.SetActive(false);
        }
    }
}
