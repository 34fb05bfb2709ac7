/*
 * Applies the current car's installed upgrades to the spawned car. Start reads, for each of four
 * upgrade types, the part marked current in the saved upgrade data, and Init looks up each part's
 * value in the upgrade settings for the car's class. SetUpgrade then shows only that part's
 * objects, records its value and applies its effect: engine sets top speed from the car's base
 * speed, suspension moves the wheel colliders. Init must run before SetSuspension, which reads the
 * dictionary Init builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CarUpgardeSystem : MonoBehaviour
{
    /// <summary>
    /// Scene objects per upgrade type; every type passed to SetUpgrade needs an entry, or FindIndex
    /// gives -1 and indexing throws.
    /// </summary>
    public List<CarUpgradeParts> UpgradePartes;

    private RCC_CarControllerV3 _rccCarControllerV3;
    private OffroadCarController _offroadCarController;
    /// <summary>
    /// The installed part name per upgrade type, filled by Init.
    /// </summary>
    Dictionary<TypeUpgradeEnum,NameUpgradeEnum> _currentUpgrade;

    private void Start()
    {
        _rccCarControllerV3 = GetComponent<RCC_CarControllerV3>();
        _offroadCarController = GetComponent<OffroadCarController>();
        var currentCar = PlayerData.CarInformation.CurrentCar;
        // First throws if a type is missing or none of its parts is marked current.
        var nameEngine = currentCar.InformationCarUpgrades.First(upgrade => upgrade.TypeUpgrade == TypeUpgradeEnum.Engine)
            .UpgradeParts.First(part => part.IsCurrent).NameUpgrade;
        var nameSuspension = currentCar.InformationCarUpgrades.First(upgrade => upgrade.TypeUpgrade == TypeUpgradeEnum.Suspension)
            .UpgradeParts.First(part => part.IsCurrent).NameUpgrade;
        var nameBuses = currentCar.InformationCarUpgrades.First(upgrade => upgrade.TypeUpgrade == TypeUpgradeEnum.Buses)
            .UpgradeParts.First(part => part.IsCurrent).NameUpgrade;
        var nameRacks = currentCar.InformationCarUpgrades.First(upgrade => upgrade.TypeUpgrade == TypeUpgradeEnum.Racks)
            .UpgradeParts.First(part => part.IsCurrent).NameUpgrade;

        Init(nameEngine,nameSuspension,nameBuses,nameRacks);
    }

    public void Init(NameUpgradeEnum nameEngine, NameUpgradeEnum nameSuspension,NameUpgradeEnum nameBuses,NameUpgradeEnum nameRacks)
    {
        _currentUpgrade = new Dictionary<TypeUpgradeEnum, NameUpgradeEnum>();
        _currentUpgrade.Clear();
        _currentUpgrade.Add(TypeUpgradeEnum.Engine,nameEngine);
        _currentUpgrade.Add(TypeUpgradeEnum.Suspension,nameSuspension);
        _currentUpgrade.Add(TypeUpgradeEnum.Buses,nameBuses);
        _currentUpgrade.Add(TypeUpgradeEnum.Racks,nameRacks);

        // The chain picks the engine settings, then the entry for the car's class, then the value
        // of the named part; each First throws when nothing matches.
        SetUpgrade(TypeUpgradeEnum.Engine,nameEngine
            ,PlayerData.SettingUpgrades.SettingUpgrades.First(upgrade =>
            upgrade.TypeUpgrade == TypeUpgradeEnum.Engine).UpgradesCarTypeInformationList
            .First(classCar => classCar.ClassCar == PlayerData.CarInformation.CurrentCar.CarClass).UpgradeInformationsList
            .First(part => part.NameUpgrade == nameEngine).ValueUpgrade);
        SetUpgrade(TypeUpgradeEnum.Buses,nameBuses
            ,PlayerData.SettingUpgrades.SettingUpgrades.First(upgrade =>
                    upgrade.TypeUpgrade == TypeUpgradeEnum.Buses).UpgradesCarTypeInformationList
                .First(classCar => classCar.ClassCar == PlayerData.CarInformation.CurrentCar.CarClass).UpgradeInformationsList
                .First(part => part.NameUpgrade == nameBuses).ValueUpgrade);
        SetUpgrade(TypeUpgradeEnum.Racks,nameRacks
            ,PlayerData.SettingUpgrades.SettingUpgrades.First(upgrade =>
                    upgrade.TypeUpgrade == TypeUpgradeEnum.Racks).UpgradesCarTypeInformationList
                .First(classCar => classCar.ClassCar == PlayerData.CarInformation.CurrentCar.CarClass).UpgradeInformationsList
                .First(part => part.NameUpgrade == nameRacks).ValueUpgrade);
        SetUpgrade(TypeUpgradeEnum.Suspension, nameSuspension,PlayerData.SettingUpgrades.SettingUpgrades.First(upgrade =>
                upgrade.TypeUpgrade == TypeUpgradeEnum.Suspension).UpgradesCarTypeInformationList
            .First(classCar => classCar.ClassCar == PlayerData.CarInformation.CurrentCar.CarClass).UpgradeInformationsList
            .First(part => part.NameUpgrade == nameSuspension).ValueUpgrade);
        SetSuspension();
    }

    public void SetUpgrade(TypeUpgradeEnum typeUpgrade, NameUpgradeEnum nameObject,float valueUpgrade)
    {
        int index = UpgradePartes.FindIndex(parts => parts.TypeUpgrade == typeUpgrade);
        // Each candidate part's objects are shown only if it is the chosen one; all others are
        // hidden.
        foreach (var part in UpgradePartes[index].UpgradeObjects)
        {
            foreach (var obj in part.UpgradeObject)
            {
                obj.SetActive(part.NameUpgrade == nameObject);
            }

            // Only the chosen part takes the new value; the rest keep theirs.
            part.ValueUpgrade = part.NameUpgrade == nameObject ? valueUpgrade : part.ValueUpgrade;
        }

        switch (typeUpgrade)
        {
            case TypeUpgradeEnum.Engine:
                // Sets rather than adds, so repeated calls don't stack: base 100 with an upgrade
                // of 20 gives 120 each time.
                _rccCarControllerV3.maxspeed = PlayerData.CarInformation.CurrentCar.BasicMaxSpeed + valueUpgrade;
                _offroadCarController.originalMaxSpeed = PlayerData.CarInformation.CurrentCar.BasicMaxSpeed + valueUpgrade;
                break;
            case TypeUpgradeEnum.Suspension:
                SetSuspension();
                break;
            case TypeUpgradeEnum.Buses:
                SetBuses();
                break;
            case TypeUpgradeEnum.Racks:
                // Racks only change which objects are shown.
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(typeUpgrade), typeUpgrade, null);
        }
    }

    [ContextMenu("SetSuspension")]
    void SetSuspension()
    {
        // Uses the recorded suspension name, not nameObject, so the dictionary must already hold
        // the part to apply.
        var suspension = UpgradePartes.First(parts => parts.TypeUpgrade == TypeUpgradeEnum.Suspension).UpgradeObjects
            .First(part => part.NameUpgrade == _currentUpgrade[TypeUpgradeEnum.Suspension]);
        // The part's first object must carry a PartCarSuspension component.
        suspension.UpgradeObject[0].gameObject.GetComponent<PartCarSuspension>().Init();
    }
    [ContextMenu("SetBuses")]
    void SetBuses()
    {
    }
}

[Serializable]
public class CarUpgradeParts
{
    public List<CarUpgradePart> UpgradeObjects;
    public TypeUpgradeEnum TypeUpgrade;
}

[Serializable]
public class CarUpgradePart
{
    public string Name;
    public NameUpgradeEnum NameUpgrade;
    /// <summary>
    /// Written by SetUpgrade for the chosen part from the settings value.
    /// </summary>
    public float ValueUpgrade;
    public List<GameObject> UpgradeObject;
}
