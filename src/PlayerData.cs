/*
 * Holds persistent player state: the first instance survives scene loads, loads the shared config
 * assets from Resources into static fields, and restores saved progress from a JSON file under
 * persistentDataPath. Load falls back to LoadDefault when the file is absent; Save builds a
 * SavePlayerData through SerializeTo and writes it with JsonUtility, and DeserializeFrom copies it
 * back into gold, steering type, the finished-mission counter and the per-car records in
 * CarInformation. Static fields let other code reach the configs without a reference to the
 * instance. Several context-menu actions rewrite mission and upgrade data in the loaded assets.
 */
using GM.Localization;
using GM.Plugins.DailyReward;
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System;

public class PlayerData : MonoBehaviour
{
    public static PlayerData Instance = null;

    private string _dataPathInfoCar;
    /// <summary>
    /// Save file name under persistentDataPath; changing it leaves existing saves unread, so
    /// players start from defaults.
    /// </summary>
    private const string DataFileName = "playerInformation_v1_3.json";

    public static CarAllInformation CarInformation;
    public static SettingDamageSystem SettingDamage;
    public static SettingUpgradesSystem SettingUpgrades;
    public static MissionsConfig MissionsConfig;
    public static MapsConfig MapsConfig;

    public static QuestGiver QuestGivers;

    [SerializeField] private int _gold;
    /// <summary>
    /// Raised on every assignment through Gold, even when the value is unchanged.
    /// </summary>
    public static Action OnGoldChanged;
    public int Gold
    {
        get => _gold;
        set
        {
            _gold = value;
            OnGoldChanged?.Invoke();
        }
    }

    public bool isOpenLevel;

    public static int MissionLevel;
    public static LocationEnum LocationNameLoad;

    public static SteeringTypeEnum SteeringType;
    public static bool CrossPromoShowed;

    private void Awake()
    {
        // Computed before the duplicate check, so every instance has the path, including ones
        // about to be destroyed.
        _dataPathInfoCar = Path.Combine(Application.persistentDataPath, DataFileName);

        // The assets must be loaded before Load, since DeserializeFrom and LoadDefault write into
        // MissionsConfig and CarInformation.
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;

            CarInformation = Resources.Load<CarAllInformation>("CarInformation");
            SettingDamage = Resources.Load<SettingDamageSystem>("SettingDamageSystem");
            SettingUpgrades = Resources.Load<SettingUpgradesSystem>("SettingUpgradesSystem");
            MissionsConfig = Resources.Load<MissionsConfig>("MissionsConfig");
            MapsConfig = Resources.Load<MapsConfig>("MapsConfig");
            QuestGivers = Resources.Load<QuestGiver>("QuestGiver");

            if (DailyRewardScript.instance != null)
            {
                // The PlayerPrefs marker is absent only on first launch or after ClearData deletes
                // all prefs; in that case the daily reward is not shown at start.
                if (!PlayerPrefs.HasKey("NotFirstTime"))
                {
                    PlayerPrefs.SetString("NotFirstTime", "NotFirstTime");
                    DailyRewardScript.instance.showAtStart = false;
                }
                else
                {
                    DailyRewardScript.instance.showAtStart = true;
                }
            }

            Load();
        }
        else if (Instance != this)
        {
            // Any later copy destroys itself so only the first instance persists.
            Destroy(gameObject);
        }
    }

    private void LoadDefault()
    {
        // Assigns the backing field directly, so OnGoldChanged does not fire for defaults; debug
        // builds start with 100000 gold.
        _gold = Debug.isDebugBuild ? 100000 : 0;
        SteeringType = SteeringTypeEnum.Arrows;

        MissionsConfig.FinishedMission = 0;

        LoadDefaultDamageInformation();
    }

    private void LoadDefaultDamageInformation()
    {
        CarInformation.Clear();

        foreach (var carInfo in CarInformation.CarInformationList)
        {
            // Each car gets a fresh damage record with all five parts at 100.
            carInfo.InformationCarDamages = new InformationCarDamage(carInfo.CarType);
        }
    }

    private void LoadDefaultUpgradeInformation()
    {
    }

    [ContextMenu("Clear")]
    public void ClearData()
    {
        // Deleting all prefs also removes the first-launch marker, so the next Awake treats the
        // game as newly installed for the daily reward.
        PlayerPrefs.DeleteAll();
        LoadDefaultDamageInformation();
        // isOpenLevel sets the counter to 43 instead of 0.
        MissionsConfig.FinishedMission = isOpenLevel ? 43 : 0;
        // With the file gone, the next Load falls back to LoadDefault.
        File.Delete(_dataPathInfoCar);
    }

    [ContextMenu("Save")]
    public void Save()
    {
        var playerData = SerializeTo();
        var json = JsonUtility.ToJson(playerData, true);
        File.WriteAllText(_dataPathInfoCar, json);
    }

    private void Load()
    {
        if (File.Exists(_dataPathInfoCar))
        {
            var json = File.ReadAllText(_dataPathInfoCar);
            var data = JsonUtility.FromJson<SavePlayerData>(json);
            DeserializeFrom(data);
        }
        else
        {
            LoadDefault();
        }
    }

    private SavePlayerData SerializeTo()
    {
        // The three car arrays are built from the same CarInformationList, one entry per car in
        // list order, and are matched back by CarType on load.
        var saveData = new SavePlayerData()
        {
            Gold = Gold,
            SteeringType = SteeringType,
            FinishedMission = MissionsConfig.FinishedMission
        };

        var savePlayerInfoCar = new List<SaveDefaultInformaitonCar>();
        foreach (var item in CarInformation.CarInformationList)
        {
            savePlayerInfoCar.Add(new SaveDefaultInformaitonCar(item.CarType, item.IsUseCar, item.IsBougth));
        }
        saveData.CarInformations = savePlayerInfoCar.ToArray();

        var informationCarDamageList = new List<InformationCarDamage>();
        foreach (var item in CarInformation.CarInformationList)
        {
            // Stores references to the live damage objects; JsonUtility copies their values when
            // ToJson runs.
            informationCarDamageList.Add(item.InformationCarDamages);
        }
        saveData.InformationCarDamages = informationCarDamageList.ToArray();

        var savePlayerInfoUpgradeCarList = new List<SaveUpgradeInformationCar>();
        foreach (var item in CarInformation.CarInformationList)
        {
            savePlayerInfoUpgradeCarList.Add(
                new SaveUpgradeInformationCar(item.CarType, item.InformationCarUpgrades.ToArray()));
        }
        saveData.InformationCarUpgrades = savePlayerInfoUpgradeCarList.ToArray();
        return saveData;
    }

    private void DeserializeFrom(SavePlayerData data)
    {
        // Goes through the property, so OnGoldChanged fires on load.
        Gold = data.Gold;
        SteeringType = data.SteeringType;
        MissionsConfig.FinishedMission = data.FinishedMission;

        foreach (var saveDataCar in data.CarInformations)
        {
            // A saved car type absent from CarInformationList makes Find return null and this call
            // throw.
            CarInformation.CarInformationList.Find(car => car.CarType == saveDataCar.CarType)
                .SetInformation(saveDataCar.IsUseCar, saveDataCar.IsBougth);
        }

        foreach (var carInformation in CarInformation.CarInformationList)
        {
            // Cars without a saved damage record get a fresh one instead of keeping the asset's
            // data.
            var damage = data.InformationCarDamages.FirstOrDefault(car => car.CarType == carInformation.CarType);
            carInformation.InformationCarDamages = damage ?? new InformationCarDamage(carInformation.CarType);
        }

        // Cars missing from the saved upgrade array keep the upgrade lists the asset already
        // holds.
        foreach (var saveDataCar in data.InformationCarUpgrades)
        {
            CarInformation.CarInformationList.Find(car => car.CarType == saveDataCar.CarType)
                .InformationCarUpgrades = saveDataCar.CarUpgrades.ToList();
        }
    }

    [ContextMenu("SetRewardMission")]
    public void SetRewardMission()
    {
        // Also renumbers each Id to its list index. Reward tiers by index: 0–6 get 800, 7–11 1200,
        // 12–16 1800, 17–23 2400, 24–33 3500, 34 and up 4200; index 20 passes the 6, 11 and 16
        // checks and ends at 2400.
        for (int i = 0; i < MissionsConfig.MissionsList.Count; i++)
        {
            MissionsConfig.MissionsList[i].Id = i;
            int value = 800;
            if (i > 6)
            {
                value = 1200;
            }
            if (i > 11)
            {
                value = 1800;
            }
            if (i > 16)
            {
                value = 2400;
            }
            if (i > 23)
            {
                value = 3500;
            }
            if (i > 33)
            {
                value = 4200;
            }
            MissionsConfig.MissionsList[i].Reward = value;
        }
    }

    [ContextMenu("SetNameMission")]
    public void SetNameMission()
    {

        for (int i = 0; i < MissionsConfig.MissionsList.Count; i++)
        {
            // Builds a localization key from Id minus 2, so Id 5 becomes Mission3.title; after
            // SetRewardMission the Id equals the list index.
            MissionsConfig.MissionsList[i].Name = "Mission" + (MissionsConfig.MissionsList[i].Id - 2).ToString() + ".title";
        }
    }

    [ContextMenu("SetNewCostPart")]
    public void SetNewCostPart()
    {
        foreach (UpgradesInformation typeUpgradeInfo in SettingUpgrades.SettingUpgrades)
        {
            foreach (UpgradeCarTypeInformation defaultCarInfo in typeUpgradeInfo.UpgradesCarTypeInformationList)
            {
                foreach (UpgradeInformation upgradeInfo in defaultCarInfo.UpgradeInformationsList)
                {
                    // Multiplies in place on every run, so running it twice turns a cost of 200
                    // into 5000.
                    upgradeInfo.Cost = upgradeInfo.Cost * 5;
                }
            }
        }
    }

    [ContextMenu("SetMAXSpeed")]
    public void SetMaxSpeed()
    {
        foreach (UpgradesInformation typeUpgradeInfo in SettingUpgrades.SettingUpgrades)
        {
            if(typeUpgradeInfo.TypeUpgrade == TypeUpgradeEnum.Engine)
            {
                foreach (UpgradeCarTypeInformation defaultCarInfo in typeUpgradeInfo.UpgradesCarTypeInformationList)
                {
                    for (int i = 0; i < defaultCarInfo.UpgradeInformationsList.Count; i++)
                    {
                        // For engine upgrades only, each level's value becomes its index (0, 1, 2
                        // and so on) and the second value is zeroed.
                        defaultCarInfo.UpgradeInformationsList[i].ValueUpgrade = i;
                        defaultCarInfo.UpgradeInformationsList[i].SecondValueUpgrade = 0f;
                    }
                }
            }
            
        }
    }

    [ContextMenu("SetDescriptionMission")]
    public void SetDescriptionMission()
    {
        for (int i = 0; i < MissionsConfig.MissionsList.Count; i++)
        {
            for (int j = 0; j < MissionsConfig.MissionsList[i].DescriptionMissionList.Count; j++)
            {
                MissionsConfig.MissionsList[i].DescriptionMissionList[j].Description = "mission" + (i - 2).ToString() + ".missionDesc" + (j + 1).ToString();
            }
        }
    }

    [ContextMenu("DLC")]
    public void SetDlcMaps()
    {
        // Same bulk DLC marking as MapsConfig.SetDlcMaps, applied to the MapsConfig loaded in
        // Awake.
        foreach (var item in MapsConfig.MapsList)
        {
            item.BandleName = "part1";
            item.IsDlcMap = true;
        }
    }

    /// <summary>
    /// Switch the localization service language by name, for testing.
    /// </summary>
    public void TestEnglish()
    {
        LocalizationService.Instance.Localization = "English";
    }
    public void TestRussian()
    {
        LocalizationService.Instance.Localization = "Russian";
    }
}

/// <summary>
/// Root object JsonUtility writes to and reads from the save file; the per-car data is kept in
/// arrays.
/// </summary>
[Serializable]
public class SavePlayerData
{
    public int Gold;
    public SteeringTypeEnum SteeringType;
    public int FinishedMission;
    public SaveDefaultInformaitonCar[] CarInformations;
    public InformationCarDamage[] InformationCarDamages;
    public SaveUpgradeInformationCar[] InformationCarUpgrades;
}
