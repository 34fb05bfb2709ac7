// Stands in for the Unity scene file of the "Menu" scene: builds its objects in code and wires
// their serialized fields and plain buttons' onClick as the scene file would.
using System;
using System.Reflection;
using DLCSystem;
using GM.Plugins.DailyReward;
using UnityEngine;
using UnityEngine.UI;
using VALRABEX.Plugins.Rewards;

/// <summary>
/// Every object hangs off the scene root or the Canvas. Helpers return the pieces that later steps
/// wire into each other.
/// </summary>
static class MenuScene
{
    /// <summary>
    /// HostGame.Setup loads "Menu" only after every scene and prefab is registered. BuildScene
    /// therefore runs when the scene loads, with the level, car and upgrade-part prefabs already
    /// available.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("Menu", BuildScene);
    }

    /// <summary>
    /// The order of steps matters. BuildLoading and BuildMissions must run before BuildGarage,
    /// which takes their objects. BuildSound must run before BuildUpgrade, which reads
    /// menu.SoundManager.
    /// </summary>
    static void BuildScene()
    {
        // PlayerData's Awake reads DailyRewardScript.instance, so the daily reward comes first.
        BuildDailyReward();
        var playerData = Build.Add<PlayerData>(Build.Go("PlayerData"));
        var dlc = Build.Add<DLCManagerCreator>(Build.Go("DLCManagerCreator"));
        Build.Set(dlc, "dlcUrl", "https://dlc.example.com");
        Build.Set(dlc, "projectName", "offroad");
        Build.Set(dlc, "isDebug", true);
        Build.Set(dlc, "initMode", InitMode.On_Start);

        var mainCamera = Build.Go("MainCamera");
        // Unity's Camera.main looks up an enabled camera by this tag.
        mainCamera.tag = "MainCamera";
        var camera = Build.Add<Camera>(mainCamera);
        Build.Add<CameraRotation>(mainCamera).speed = 30f;
        // The garage camera starts inactive. The upgrade screen's Back button later switches
        // garageCamera off and mainCamera on again.
        var garageCamera = Build.Go("GarageCamera", null, false);
        Build.Add<Camera>(garageCamera);
        var cameraGarage = Build.Add<CameraGarageManager>(garageCamera);
        // CarSpawn is an empty object. Only its transform is used, as the garage's
        // CarSpownTransform.
        var carSpawn = Build.Go("CarSpawn");

        var menu = Build.Add<MenuController>(Build.Go("MenuController"));
        menu.MainCamera = camera;
        menu.CameraGarage = cameraGarage;
        // BuildUpgrade reads SoundManager, so it must be set before BuildUpgrade runs.
        menu.SoundManager = BuildSound();

        var canvas = Build.Go("Canvas");
        // BuildLoading returns the hidden Back object, not the Loading component. Back is what the
        // garage receives as LoadingBack.
        var loadingBack = BuildLoading(canvas);
        var missions = BuildMissions(canvas);
        menu.GarageMenu = BuildGarage(canvas, missions, loadingBack, garageCamera, mainCamera, carSpawn);
        menu.UpgradeController = BuildUpgrade(canvas, menu, garageCamera, mainCamera);
        BuildDlc(canvas, missions);
        // The reward spin handler gets no fields here.
        Build.Add<RewardSpinUIHandler>(Build.Go("RewardSpin", canvas));

        var promo = Build.Go("CrossPromo", canvas);
        menu.CrossPromo = Build.Add<CrossPromoBanner>(promo);
        // The banner starts inactive under the CrossPromo object.
        Build.Set(menu.CrossPromo, "banner", Build.Go("Banner", promo, false));

        var rate = Build.Button("RateUs", canvas, "Rate us");
        var rateUrl = Build.Add<URLButton>(rate.gameObject);
        rate.onClick.AddListener(rateUrl.RateUs);
        var more = Build.Button("MoreGames", canvas, "More games");
        var moreUrl = Build.Add<URLButton>(more.gameObject);
        more.onClick.AddListener(moreUrl.FreeGamesBtn);
        // The language buttons call PlayerData's test methods directly.
        Build.Button("English", canvas, "English", playerData.TestEnglish);
        Build.Button("Russian", canvas, "Русский", playerData.TestRussian);

        var info = Build.Go("Info", canvas);
        // closeOnAwake is set at once, and the "?" button below reopens the panel through
        // popup.Show.
        var popup = Build.Add<Popup>(info);
        popup.closeOnAwake = true;
        Build.Set(popup, "Name", "Info");
        var panel = Build.Go("Panel", info);
        Build.Text("Text", panel, "Offroad");
        Build.Button("Close", panel, "Close", popup.Close);
        Build.Button("InfoButton", canvas, "?", popup.Show);
    }

    /// <summary>
    /// The panel starts hidden. The OK button only hides it again.
    /// </summary>
    static void BuildDailyReward()
    {
        var go = Build.Go("DailyReward");
        var daily = Build.Add<DailyRewardScript>(go);
        var panel = Build.Go("Panel", go, false);
        Build.Set(daily, "_panel", panel);
        // The label below is a literal string, so changing _reward also needs that text changed to
        // match.
        Build.Set(daily, "_reward", 500);
        Build.Text("Text", panel, "Daily reward: 500");
        Build.Button("Close", panel, "OK", () => panel.SetActive(false));
    }

    /// <summary>
    /// Each AudioSource gets its own child object, and the child names matter. BuildUpgrade finds
    /// the "Upgrade" child by name, so renaming it makes transform.Find return null and the
    /// GetComponent call throw.
    /// </summary>
    static MenuSoundManager BuildSound()
    {
        var go = Build.Go("MenuSound");
        var sound = Build.Add<MenuSoundManager>(go);
        sound.startSound = Build.Add<AudioSource>(Build.Go("Start", go));
        Build.Set(sound, "_tapSound", Build.Add<AudioSource>(Build.Go("Tap", go)));
        Build.Set(sound, "_buySound", Build.Add<AudioSource>(Build.Go("Buy", go)));
        Build.Set(sound, "_upgradeSound", Build.Add<AudioSource>(Build.Go("Upgrade", go)));
        return sound;
    }

    /// <summary>
    /// The slider is a child of Back, so it is hidden and shown together with it.
    /// </summary>
    static GameObject BuildLoading(GameObject canvas)
    {
        var go = Build.Go("Loading", canvas);
        var loading = Build.Add<Loading>(go);
        loading.Back = Build.Go("Back", go, false);
        loading.Progress = Build.Slider("Progress", loading.Back);
        return loading.Back;
    }

    static GameObject BuildMissions(GameObject canvas)
    {
        var go = Build.Go("Missions", canvas);
        var list = Build.Add<StartLevelController>(go);
        var scroll = Build.Go("Scroll", go);
        Build.Set(list, "scrollRect", Build.Add<ScrollRect>(scroll));
        Build.Set(list, "_levelButtonParent", Build.Go("Content", scroll).transform);
        // The level button prefab is fetched by path and its SelectLevelButton is taken from the
        // prefab root.
        Build.Set(list, "_levelButtonPrefab", EngineHost.Prefab("Prefabs/LevelButton").GetComponent<SelectLevelButton>());
        return go;
    }

    static GarageMenu BuildGarage(GameObject canvas, GameObject missions, GameObject loadingBack,
        GameObject garageCamera, GameObject mainCamera, GameObject carSpawn)
    {
        // The garage starts inactive, and its Back button returns to the mission list.
        var go = Build.Go("Garage", canvas, false);
        var garage = Build.Add<GarageMenu>(go);
        garage.MoneyText = Build.Text("Money", go);
        garage.CurCarText = Build.Text("CurCar", go);
        garage.GarageCarsTransform = Build.Go("Cars", go).transform;
        garage.CarMenuButtonPrefab = EngineHost.Prefab("Prefabs/CarButton").GetComponent<CarMenuButton>();
        garage.GarageCamera = garageCamera;
        garage.MainCamera = mainCamera;
        garage.LoadingBack = loadingBack;
        garage.CarSpownTransform = carSpawn.transform;
        var start = Build.Button("StartButton", go, "Start");
        Build.Add<AutoScaleButton>(start.gameObject);
        Build.Set(garage, "StartGameButton", start);
        var message = Build.Go("Message", go, false);
        Build.Text("Text", message);
        Build.Set(garage, "_conditionInfoCar", message);
        // The cheat button has two runtime listeners, ClickButtonCheat and then UpdateMoney.
        // UnityEvent calls them in the order they were added, so the money text is refreshed after
        // the cheat has run.
        Build.Button("CheatButton", go, "+10000", garage.ClickButtonCheat).onClick.AddListener(garage.UpdateMoney);
        Build.Button("Back", go, "Back", () =>
        {
            go.SetActive(false);
            missions.SetActive(true);
        });
        return garage;
    }

    static UpgradeController BuildUpgrade(GameObject canvas, MenuController menu, GameObject garageCamera, GameObject mainCamera)
    {
        var go = Build.Go("Upgrade", canvas, false);
        var upgrade = Build.Add<UpgradeController>(go);
        upgrade.menu = menu;
        // This depends on BuildSound having created a child named exactly "Upgrade".
        upgrade.upgradeSound = menu.SoundManager.transform.Find("Upgrade").GetComponent<AudioSource>();
        Build.Set(upgrade, "_useUpdateColor", Color.green);
        // The cost shows under the Repair button and hides with it.
        var repair = Build.Button("Repair", go, "Repair", upgrade.RepairCar);
        Build.Set(upgrade, "Repair", repair);
        Build.Set(upgrade, "CostRepair", Build.Text("Cost", repair.gameObject));

        // UpgradeController and UpgradeCarMenu write their money, names, values and fill bars to the
        // same objects, so neither leaves a stale readout.
        var slots = Build.Go("Slots", go);
        var slotMenu = Build.Add<UpgradeCarMenu>(slots);
        var money = Build.Text("Money", slots);
        Build.Set(upgrade, "moneyText", money);
        Build.Set(slotMenu, "_moneyText", money);
        Build.Set(slotMenu, "_upgradeSound", upgrade.upgradeSound);
        Build.Set(slotMenu, "_useUpdateColor", Color.green);
        // For each upgrade type, the enum member name becomes the slot object's name and the
        // prefix of the field names.
        var types = new[] { TypeUpgradeEnum.Engine, TypeUpgradeEnum.Suspension, TypeUpgradeEnum.Buses, TypeUpgradeEnum.Racks };
        foreach (var type in types)
        {
            var slot = type.ToString();
            var button = Build.Button(slot, slots);
            var select = Build.Add<ButtonSelectUpgrade>(button.gameObject);
            Build.Set(select, "_typeUpgrade", type);
            Build.Set(select, "_selectUpgradeButton", button);
            var name = Build.Text("Name", button.gameObject);
            var value = Build.Text("Value", button.gameObject);
            var fill = Build.Image("Fill", button.gameObject);
            // Each pass writes the same three objects into both scripts. For Engine the fields are
            // "EngineNameText", "EngineInformationText" and "_engineStatImage". For Suspension the
            // last one becomes "_suspensionStatImage", with the first letter lowered. Renaming an
            // enum member therefore renames the fields looked up.
            foreach (Component script in new Component[] { upgrade, slotMenu })
            {
                Build.Set(script, slot + "NameText", name);
                Build.Set(script, slot + "InformationText", value);
                Build.Set(script, "_" + char.ToLower(slot[0]) + slot.Substring(1) + "StatImage", fill);
            }
        }

        // The part list starts hidden. The slot menu receives it as _upgradePartMenu.
        var parts = Build.Go("Parts", go, false);
        var partMenu = Build.Add<UpgradePartMenu>(parts);
        Build.Set(slotMenu, "_upgradePartMenu", partMenu);
        Build.Set(partMenu, "_upgradePartButtonPrefab", EngineHost.Prefab("Prefabs/UpgradePartButton").GetComponent<ButtonUpgradePart>());
        Build.Set(partMenu, "_nameText", Build.Text("Name", parts));
        Build.Set(partMenu, "_moneyText", Build.Text("Money", parts));
        var scroll = Build.Go("Scroll", parts);
        // Unlike the missions scroll, this ScrollRect is not handed to any script.
        Build.Add<ScrollRect>(scroll);
        Build.Set(partMenu, "_upgradePartButtonParent", Build.Go("Content", scroll).transform);
        var status = Build.Go("Status", parts, false);
        Build.Set(partMenu, "_buyStatsInfo", status);
        Build.Set(partMenu, "_buyStatusText", Build.Text("Text", status));
        // Leaving the part list turns the garage camera back on; the car is made again so the
        // camera has its target.
        Build.Button("Back", parts, "Back", () =>
        {
            parts.SetActive(false);
            slots.SetActive(true);
            menu.DeleteCar();
            menu.CreateCar();
        });

        // Leaving the upgrade screen returns to the garage and swaps the cameras back. The car is
        // deleted and no new one is made.
        Build.Button("Back", go, "Back", () =>
        {
            go.SetActive(false);
            menu.GarageMenu.gameObject.SetActive(true);
            menu.DeleteCar();
            garageCamera.SetActive(false);
            mainCamera.SetActive(true);
        });
        return upgrade;
    }

    static void BuildDlc(GameObject canvas, GameObject missions)
    {
        // The download panel opens from the mission list.
        var go = Build.Go("Dlc", canvas, false);
        // The DLC button is a child of the missions object, so it is hidden whenever the mission
        // list is.
        Build.Button("DlcButton", missions, "DLC", () => go.SetActive(true));
        var check = Build.Add<CheckForDownloadDlc>(go);
        var downloader = Build.Add<DLCDownloader>(go);
        // This one button object is given to both CheckForDownloadDlc and DLCDownloader as their
        // downloadButton.
        var download = Build.Button("Download", go, "Download", downloader.DownloadFile).gameObject;
        var frame = Build.Go("Frame", go, false);
        var done = Build.Go("Done", go, false);
        Build.Text("Text", done, "Downloaded");
        Build.Set(check, "downloadButton", download);
        Build.Set(check, "bundleName", "part1");
        // Checked each time the panel opens (InitMode.ON_Enable, a private enum in the script).
        var initMode = typeof(CheckForDownloadDlc).GetField("initMode", BindingFlags.Instance | BindingFlags.NonPublic);
        Build.Set(check, "initMode", Enum.ToObject(initMode.FieldType, 0));
        // The downloader's bundle name matches the one set on the check script.
        downloader.bundleName = "part1";
        downloader.downloadButton = download;
        downloader.downloadFrame = frame;
        downloader.finishedButton = done;
        downloader.progressBar = Build.Slider("Progress", frame);
        downloader.progressText = Build.Text("Percent", frame);
        downloader.bytesText = Build.Text("Bytes", frame);
        // Close only hides the DLC panel, and the mission list's DLC button shows it again.
        Build.Button("Close", go, "Close", () => go.SetActive(false));
    }
}
