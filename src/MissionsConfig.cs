/*
 * Serializable mission data: the mission list with rewards, locations and per-quest-giver
 * description lines, plus the FinishedMission counter that PlayerData saves, loads and resets.
 * LocationInformation pairs a location name and type with its sprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[CreateAssetMenu(fileName = "MissionsConfig", menuName = "Data/MissionsConfig")]
public class MissionsConfig : ScriptableObject
{
    /// <summary>
    /// Progress counter written at runtime by PlayerData.
    /// </summary>
    public int FinishedMission;
    public List<Mission> MissionsList;
}

[Serializable]
public class Mission
{
    public int Id;
    public string Name;
    public LocationEnum NameLocation;
    public List<TextMissionInformation> DescriptionMissionList;
    public int Reward;
}

[Serializable]
public class LocationInformation
{
    public string NameLocation;
    public LocationTypeEnum LocationType;
    public Sprite LocationSprite;
}

[Serializable]
public class TextMissionInformation
{
    public QuestGiverTypeEnum QuestGiverType;
    public string Description;

    public TextMissionInformation(QuestGiverTypeEnum questGiverType, string description)
    {
        this.QuestGiverType = questGiverType;
        this.Description = description;
    }
}
