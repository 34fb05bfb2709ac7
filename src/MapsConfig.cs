/*
 * Asset describing each playable location and the scene, bundle name and DLC flag that belong to
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "DataMapsConfig", menuName = "Data/MapsConfig")]
public class MapsConfig : ScriptableObject
{
    public List<LocationInformation> LocationInformationsList;
    public List<MapConfig> MapsList;

    /// <summary>
    /// Returns the first map for the location, or null when none matches.
    /// </summary>
    public MapConfig GetInfoScene(LocationEnum location)=>
       MapsList.FirstOrDefault(map => map.Location == location);


    /// <summary>
    /// Editor context-menu action that marks every map as a DLC map in bundle part1.
    /// </summary>
    [ContextMenu("DLC")]
    public void SetDlcMaps()
    {
        foreach (var item in MapsList)
        {
            item.BandleName = "part1";
            item.IsDlcMap = true;
        }
    }

}

[System.Serializable]
public class MapConfig
{
    public LocationEnum Location;
    public LocationTypeEnum LocationType;
    public string NameScene;
    public string BandleName;
    public bool IsDlcMap;
}
