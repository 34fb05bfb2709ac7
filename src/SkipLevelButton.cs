/*
 * Lets the player skip a mission by watching a rewarded ad. The button opens the ad, and the ad's
 * completion event raises progress, moves MissionLevel on and loads the next level.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipLevelButton : MonoBehaviour
{
    private Button skipLevelButton;

    void Start()
    {
        skipLevelButton = GetComponent<Button>();
    }

    void Update()
    {
        // Checked every frame, so the button can be pressed only while a rewarded ad is available.
        skipLevelButton.interactable = GMHZ_Show.IncentivizedAvailable;
    }

    private void NextLevel()
    {
        // Marks MissionLevel + 1 as reached unless FinishedMission is already higher: level 4 with
        // FinishedMission 3 gives 5.
        PlayerData.MissionsConfig.FinishedMission = PlayerData.MissionLevel >= PlayerData.MissionsConfig.FinishedMission ? PlayerData.MissionLevel + 1 : PlayerData.MissionsConfig.FinishedMission;
        // On the last mission MissionLevel stays put, so the skip replays it.
        if (PlayerData.MissionsConfig.MissionsList.Exists(mission => mission.Id == PlayerData.MissionLevel + 1))
        {
            PlayerData.MissionLevel ++;
        }
        GameManager.Instance.NextLevel();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so the button is fetched here too.
        if (skipLevelButton == null)
        {
            skipLevelButton = GetComponent<Button>();
        }
        skipLevelButton.onClick.AddListener(GMHZ_Show.Instance.ShowIncentivized);
        // Adding on enable and removing on disable keeps a hidden button from moving the level on
        // when an ad completes.
        GMHZ_Show.IncentivizedComplited += NextLevel;
    }

    private void OnDisable()
    {
        skipLevelButton.onClick.RemoveListener(GMHZ_Show.Instance.ShowIncentivized);
        GMHZ_Show.IncentivizedComplited -= NextLevel;
    }
}
