/*
 * Serializable tutorial section data: a localization key for its name, a start trigger, its steps,
 * and the objects that ActivateGameObject shows or hides together.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SectionTutor
{
    public string NameSection;
    public OnTutorialTriggerEnter PositionStart;
    public List<StepTutor> StepsTutor;
    public GameObject[] SectionGameObjects;

    public void ActivateGameObject(bool isActivate)
    {
        foreach (var gameobject in SectionGameObjects)
        {
            gameobject.SetActive(isActivate);
        }
    }
}
