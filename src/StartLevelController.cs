/*
 * Builds the mission list with one SelectLevelButton per mission. Each button gets its location
 * sprite and localized names by going from the mission to its map and then to the location data.
 * Each button is added to SelectLevelButtons before it is filled, because its lock state depends
 * on its position in that list. After all the buttons are built, a coroutine scrolls the list
 * toward the next mission.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GM.Localization;

public class StartLevelController : MonoBehaviour
{
    [SerializeField] private SelectLevelButton _levelButtonPrefab;
    [SerializeField] private Transform _levelButtonParent;
    [SerializeField] private ScrollRect scrollRect;

    public List<SelectLevelButton> SelectLevelButtons = new List<SelectLevelButton>();

    private void Start()
    {
        CreateButtonLevel();
    }

    private void CreateButtonLevel()
    {
        foreach (var missionInfo in PlayerData.MissionsConfig.MissionsList)
        {
            var selectLevelButton = Instantiate(_levelButtonPrefab);
            selectLevelButton.GetComponent<Transform>().SetParent(_levelButtonParent);
            SelectLevelButtons.Add(selectLevelButton);
            selectLevelButton.transform.localScale = Vector3.one;
            // The mission's location name finds the map, and the map's LocationType finds the
            // sprite and name. First throws if either entry is missing.
            var informationLocation = PlayerData.MapsConfig.MapsList
                .First(info => info.Location == missionInfo.NameLocation);
            var locationInfo = PlayerData.MapsConfig.LocationInformationsList.First(info => info.LocationType == informationLocation.LocationType);
            selectLevelButton.GetInformationLevel
            (this, locationInfo.LocationSprite, MonoSingleton<LocalizationService>.Instance.GetTextByKey(locationInfo.NameLocation),
                MonoSingleton<LocalizationService>.Instance.GetTextByKey(missionInfo.Name), missionInfo.Id, missionInfo.Reward);
        }

        StartCoroutine(ShowCurrentMission());
    }

    IEnumerator ShowCurrentMission()
    {
        // The target slot is 0 when no mission is finished, and FinishedMission + 1 otherwise.
        float targetValue = PlayerData.MissionsConfig.FinishedMission == 0 ? 
            0 : PlayerData.MissionsConfig.FinishedMission + 1;
        
        // The slot becomes a fraction of the list. With 10 missions and FinishedMission at 3, the
        // target is 4 / 10 = 0.4. Values above 1 are clamped below.
        targetValue = (1.0f / SelectLevelButtons.Count) * targetValue;

        float elapsed = 0;
        // The loop ends once the position is within 0.00001 of the clamped target.
        while (System.Math.Abs(scrollRect.horizontalNormalizedPosition - Mathf.Clamp(targetValue, 0f, 1f)) > 0.00001f)
        {
            // Eases over 5 seconds of real time from when the list opens.
            elapsed += Time.unscaledDeltaTime;
            // SmoothStep clamps its t to the range 0 to 1, so the position eases from 0 and
            // reaches the target exactly when t reaches 1, which ends the loop. The ease always
            // starts from 0, not from the current scroll position.
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp(
                Mathf.SmoothStep(0, targetValue, elapsed / 5), 0f, 1f);
            // Yields once per frame, after rendering.
            yield return new WaitForEndOfFrame();
        }
    }
}
