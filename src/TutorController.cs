/*
 * Scene-wide tutorial manager, found lazily through instance. StartSectionTutor switches the
 * active section: it hides the previous section's objects, wires each step's close button to hide
 * that step's canvas and restore time, and announces the section name. ShowStep pauses the game by
 * setting Time.timeScale to 0 and shows a step. CloseStep or a close button sets the scale back to
 * 1. SetCarToPosition drops the car onto the terrain below the current section's start trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using GM.Localization;
using GM.Vehicle.Offroad;


public class TutorController : MonoBehaviour
{
    [SerializeField]
    private GameObject TutorGameobject;
    [SerializeField]
    private List<SectionTutor> sectionsTutor;
    [SerializeField]
    private SectionTutor currentSectionTutor;
    [SerializeField]
    private LayerMask layerMaskTerrain;

    /// <summary>
    /// Filled on first access through FindObjectOfType. A destroyed instance compares equal to
    /// null, which triggers a new search. The value stays null when the scene has no
    /// TutorController.
    /// </summary>
    private static TutorController _instance = null;
    public static TutorController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TutorController>();
            }
            return _instance;
        }
    }
    [ContextMenu("Init")]
    public void Init()
    {
        TutorGameobject.SetActive(true);
    }

    [ContextMenu("NewPosition")]
    public void SetCarToPosition(CarView playerCar)
    {
        // The method does nothing when the current section has no start trigger.
        if (currentSectionTutor.PositionStart == null) return;
        playerCar.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        // The car is lifted 100 units above the start point, so the downward ray from
        // FloorTransform begins above the terrain.
        playerCar.gameObject.transform.position = currentSectionTutor.PositionStart.transform.position + Vector3.up * 100;
        playerCar.gameObject.transform.eulerAngles = currentSectionTutor.PositionStart.transform.eulerAngles;

        if (playerCar.FloorTransform != null)
        {
            RaycastHit hit;
            var ray = new Ray(playerCar.FloorTransform.position, Vector3.down);
            // If no terrain is hit within 1000 units, the car stays 100 units up, and the camera
            // and velocity resets below are skipped.
            if (!Physics.Raycast(ray, out hit, 1000, layerMaskTerrain)) return;
            // The car moves down by the gap between FloorTransform and the terrain, then up by
            // 0.01. For example, a hit distance of 99.5 moves it down 99.5, leaving the floor
            // point 0.01 above the ground.
            var gpos = Vector3.down * hit.distance;
            playerCar.transform.position += gpos;
            playerCar.transform.position += Vector3.up * 0.01f;
        }
        else
        {
            // Without FloorTransform, the car is placed exactly at the start point, which undoes
            // the 100-unit lift.
            playerCar.gameObject.transform.position = currentSectionTutor.PositionStart.transform.position;
        }
        GameManager.Instance.ResetCameraView();
        playerCar.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        playerCar.GetComponent<Rigidbody>().velocity *= 0;
    }


    public void StartSectionTutor(int IdSection, bool activateFirstStep = false)
    {
        if (currentSectionTutor != null)
        {
            currentSectionTutor.ActivateGameObject(false);
        }
        // IdSection must be a valid index into sectionsTutor, or the list indexer throws.
        currentSectionTutor = sectionsTutor[IdSection];
        currentSectionTutor.ActivateGameObject(true);

        foreach (var step in currentSectionTutor.StepsTutor)
        {
            if (step.CloseButton == null) continue;
            // Clearing the listeners first keeps repeated StartSectionTutor calls from stacking
            // handlers on the same button.
            step.CloseButton.onClick.RemoveAllListeners();
            // The lambda captures this iteration's step, so each button hides only its own canvas.
            step.CloseButton.onClick.AddListener(() =>
            {
                step.GameObjectCanvas.SetActive(false);
                Time.timeScale = 1f;
            });
        }
        if (activateFirstStep)
        {
            ShowStep(0);
        }
        // Random.Range with int arguments excludes the maximum, so Range(0, 1) always yields 0,
        // which is giver1.
        GameManager.Instance.TaskController.TextManager.ShowText((QuestGiverTypeEnum)Random.Range(0, 1), LocalizationService.Instance.GetTextByKey(currentSectionTutor.NameSection), true);
    }


    public void ShowStep(int index)
    {
        // Physics and time-scaled updates stay frozen until a close button or CloseStep sets the
        // scale back to 1.
        Time.timeScale = 0f;
        currentSectionTutor.StepsTutor[index].OnStep();

    }

    public void CloseStep(int index)
    {
        // Only the canvas is hidden; the step's GameObjectsStep stay active, unlike with OffStep.
        currentSectionTutor.StepsTutor[index].GameObjectCanvas.SetActive(false);
        Time.timeScale = 1f;
    }


}
