/*
 * On enable, shows or hides itself by comparing the current mission's list position with the
 * mission count.
 */
using UnityEngine;

public class NextLevelButton : MonoBehaviour
{
    void OnEnable()
    {
        var nextMissionIndex = PlayerData.MissionsConfig.MissionsList.FindIndex(mission => mission.Id == PlayerData.MissionLevel);
        gameObject.SetActive(nextMissionIndex + 1 <= PlayerData.MissionsConfig.MissionsList.Count);
    }
}
