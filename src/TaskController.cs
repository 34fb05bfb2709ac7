/*
 * Loads the current mission from the serialized task lists, runs its optional countdown and ends
 * the mission with a reward. GameManager's Awake calls Init, which passes PlayerData.MissionLevel
 * to SetMission. SetMission copies the matching task, links the timer's end to
 * GameManager.GameOver, gives the mission texts to TextManager and the path to navigation, and
 * places the finish marker. Update ticks the timer each frame. CompleteMission records progress,
 * moves MissionLevel to the next mission in the config list, pays the reward, raises
 * MissionCompleted and shows the win screen.
 */
using DLCSystem;
using GM.Localization;
using GM.Plugins.DailyReward;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Unity adds a SphereCollider whenever this component is added to an object.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
public class TaskController : MonoBehaviour
{
    public WinScreen WinScreen;
    public GameObject LoseScreen;
    public TextManager TextManager;

    /// <summary>
    /// GameObjects that GameManager hides on a win and on game over.
    /// </summary>
    public GameObject[] GameGui;
    public GameObject FiishPrefab;

    /// <summary>
    /// Task lists indexed by subpack; SetMission uses list 0 by default.
    /// </summary>
    public TaskHolder[] holder;
    private bool isDailyRewardFlag;

    public Task CurrentTask;
    public Action MissionCompleted;

    /// <summary>
    /// Null when the mission has no timer, which the ?. in Update relies on.
    /// </summary>
    private TimerBehaviour _timerBehaviour;

    public void Init()
    {
        SetMission(PlayerData.MissionLevel);
    }

    public void Teleport()
    {
        // Puts the player 8 units behind the last path point, along the player's current forward,
        // and keeps the current rotation.
        GameManager.Instance.PlayerTransform.position = CurrentTask.pathPoints[CurrentTask.pathPoints.Count - 1].transform.position - GameManager.Instance.PlayerTransform.forward * 8;
    }

    public void SetMission(int id, int subpack = 0)
    {
        print("(SetMission) ID OF MISSION == PlayerData.missionLevel == " + id);
        // First throws if that subpack has no task with this Id. The copy shares the original's
        // pathPoints list.
        Task currentTask = holder[subpack].career.First(mission => mission.Id == id);
        CurrentTask = new Task(currentTask);
        if (CurrentTask.IsOnTimer)
        {
            _timerBehaviour = new TimerBehaviour(CurrentTask.TimeLimit);
            _timerBehaviour.TimerEnd += () => GameManager.Instance.GameOver(CauseOfDeath.timer);
        }
        else
        {
            GameManager.Instance.TimerLabel.gameObject.SetActive(false);
        }

        List<TextMissionInformation> missionInformation = PlayerData.MissionsConfig.MissionsList.First(mission => mission.Id == id).DescriptionMissionList;

        TextManager.Init(missionInformation);

        GameManager.Instance.NavigationController.StartTracking(CurrentTask.pathPoints);
        // The finish marker goes 3 units below the last point and faces the second-to-last point
        // with only its yaw kept, so the path needs at least two points.
        Vector3 finishPosition = CurrentTask.pathPoints[CurrentTask.pathPoints.Count - 1].transform.position;
        Vector3 prefinishPosition = CurrentTask.pathPoints[CurrentTask.pathPoints.Count - 2].transform.position;
        FiishPrefab.transform.position = finishPosition - Vector3.up * 3;
        FiishPrefab.transform.LookAt(prefinishPosition);
        FiishPrefab.transform.eulerAngles = new Vector3(0, FiishPrefab.transform.eulerAngles.y, 0);

        if (CurrentTask.IsTutor)
        {
            TutorController.instance.Init();
        }
    }


    void Update()
    {
        _timerBehaviour?.UpdateTimer();
    }

    public void AddGold(int reward)
    {
        PlayerData.Instance.Gold += reward;
    }

    [ContextMenu("Complete Mission")]
    public void CompleteMission(float delay)
    {
        // Schedules CompleteMission by name after delay seconds.
        Invoke("CompleteMission", delay);
    }

    /// <summary>
    ///  End mission is success. Now open win menu and saving player profile
    /// </summary>
    public void CompleteMission()
    {
        // The countdown is stopped before the win is recorded.
        if (CurrentTask.IsOnTimer)
        {
            _timerBehaviour.TimerStop();
        }
        FiishPrefab.transform.position = Vector3.zero;

        if (!DailyRewardScript.instance.showAtStart && isDailyRewardFlag)
            DailyRewardScript.instance.CheckAndShow();

        isDailyRewardFlag = false;
        var reward = PlayerData.MissionsConfig.MissionsList.First(mission => mission.Id == PlayerData.MissionLevel).Reward;
        // Progress is tracked by list position. With Ids [10, 20, 30] and MissionLevel 20 the
        // index is 1, FinishedMission rises to 2 if it was 1 or less, and MissionLevel becomes 30;
        // on the last entry MissionLevel is left as it is.
        int nextMissionIndex = PlayerData.MissionsConfig.MissionsList.FindIndex(mission => mission.Id == PlayerData.MissionLevel);
        PlayerData.MissionsConfig.FinishedMission = nextMissionIndex >= PlayerData.MissionsConfig.FinishedMission ? nextMissionIndex + 1 : PlayerData.MissionsConfig.FinishedMission;

        if (nextMissionIndex + 1 < PlayerData.MissionsConfig.MissionsList.Count)
        {
            PlayerData.MissionLevel = PlayerData.MissionsConfig.MissionsList[nextMissionIndex + 1].Id;
        }
        GameManager.Instance.PlayerCar.gameObject.SetActive(false);
        AudioManager.instance.PlaySound("win");
        GameManager.Instance.CommonGui.SetActive(false);
        // The reward comes from the finished mission's config entry, read before MissionLevel
        // moved on.
        PlayerData.Instance.Gold += reward;
        // Raised once the reward and the next mission are set, so the win save holds them. Throws
        // if nothing subscribed; GameManager subscribes in Start.
        MissionCompleted();

        WinScreen.Show(reward);
    }
}
