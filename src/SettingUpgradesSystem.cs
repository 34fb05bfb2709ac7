/*
 * Editor asset listing, for each upgrade type, the values per car class that CarUpgardeSystem
 * reads.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SettingUpgradesSystem", menuName = "Data/SettingUpgradesSystem")]
public class SettingUpgradesSystem : ScriptableObject
{
    [Header("Setting Value Upgrade")]
    public List<UpgradesInformation> SettingUpgrades;
  
}
