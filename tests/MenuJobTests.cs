// One test per job in the menu (profile, mission list, cars, garage, upgrades, repair, start,
// languages, store links, daily reward, cross-promo), played through the host's typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuJobTests
{
    /// <summary>
    /// These are paths to cloned button prefabs; the tests add an [n] suffix to pick one of the
    /// same-named clones by order.
    /// </summary>
    const string Missions = "Canvas/Missions/Scroll/Content/LevelButton(Clone)";
    const string Cars = "Canvas/Garage/Cars/CarButton(Clone)";
    const string Parts = "Canvas/Upgrade/Parts/Scroll/Content/PartButton(Clone)";

    [Fact]
    public void FirstStartMakesTheDefaultProfileAndSaveIsReadBack()
    {
        // A first start gives 0 gold, only car 0 bought and in use, arrow steering, no finished
        // missions and no save file yet.
        World.Start();
        var cars = PlayerData.CarInformation.CarInformationList;
        Assert.Equal(0, PlayerData.Instance.Gold);
        Assert.True(cars[0].IsBougth && cars[0].IsUseCar);
        Assert.DoesNotContain(cars.Skip(1), car => car.IsBougth || car.IsUseCar);
        Assert.Equal(SteeringTypeEnum.Arrows, PlayerData.SteeringType);
        Assert.Equal(0, PlayerData.MissionsConfig.FinishedMission);
        Assert.False(File.Exists(Job.SavePath));

        // Mission 0's Start opens the garage and the cheat button adds 10000 gold. The explicit
        // Save then writes the file that Saved reads.
        World.Run("click \"" + Missions + "[0]/Start\"", "click Canvas/Garage/CheatButton", "context PlayerData PlayerData Save");
        Assert.Equal(10000, Job.Saved().Gold);

        // Starting again over the same folder loads the profile from the file just written instead
        // of making a default one.
        World.Start(World.Folder);
        Assert.Equal(10000, PlayerData.Instance.Gold);
        Assert.True(PlayerData.CarInformation.CurrentCar == PlayerData.CarInformation.CarInformationList[0]);
        Job.NoErrors();
    }

    [Fact]
    public void MissionListShowsStatesAndPlayableMissionOpensTheGarage()
    {
        World.Start();
        Assert.Equal("Qualification Area", Job.Text(Missions + "[0]/Location"));
        Assert.Equal("First Steps", Job.Text(Missions + "[0]/Mission"));
        Assert.Equal("800", Job.Text(Missions + "[0]/Reward"));
        // Two missions are marked finished and saved, and the restart below builds the list from
        // that loaded progress.
        PlayerData.MissionsConfig.FinishedMission = 2;
        PlayerData.Instance.Save();

        World.Start(World.Folder);
        Assert.Equal(4, World.Find("Canvas/Missions/Scroll/Content").transform.childCount);
        Assert.Equal("Winter Test Area", Job.Text(Missions + "[2]/Location"));
        Assert.Equal("1200", Job.Text(Missions + "[2]/Reward"));
        // With 2 missions finished, indices 0 and 1 show Finished, 2 is open and is the only one
        // with ScileObject, and 3 shows Lock and cannot be started.
        for (var i = 0; i < 4; i++)
        {
            var button = Missions + "[" + i + "]";
            Assert.Equal(i < 2, World.Find(button + "/Finished").activeSelf);
            Assert.Equal(i > 2, World.Find(button + "/Lock").activeSelf);
            Assert.Equal(i <= 2, World.Find<Button>(button + "/Start").interactable);
            Assert.Equal(i == 2, World.Find<ScileObject>(button) != null);
        }

        // Clicking the locked mission's Start leaves the garage closed.
        World.Run("click \"" + Missions + "[3]/Start\"");
        Assert.False(World.Find("Canvas/Garage").activeSelf);
        World.Run("click \"" + Missions + "[2]/Start\"");
        Assert.Equal(2, PlayerData.MissionLevel);
        Assert.True(World.Find("Canvas/Garage").activeSelf);
        Assert.False(World.Find("Canvas/Missions").activeSelf);
        Job.NoErrors();
    }

    [Fact]
    public void CarListBuysWithEnoughGoldSelectsAndColoursDamage()
    {
        World.Start();
        // With 0 gold the purchase is refused with a message and the car stays unbought.
        World.Run("click \"" + Missions + "[0]/Start\"", "click \"" + Cars + "[1]/Buy\"");
        Assert.Equal("Not enough money!", Job.Text("Canvas/Garage/Message/Text"));
        Assert.True(World.Find("Canvas/Garage/Message").activeSelf);
        Assert.False(PlayerData.CarInformation.CarInformationList[1].IsBougth);

        // Two cheat clicks give 20000, so 10000 per click.
        World.Run("click Canvas/Garage/CheatButton", "click Canvas/Garage/CheatButton");
        Assert.Equal("20000", Job.Text("Canvas/Garage/Money"));
        World.Run("click \"" + Cars + "[1]/Buy\"");
        // 20000 minus the price leaves 5000, so car 1 costs 15000. The purchase also puts car 1 in
        // use and writes the save file with no explicit Save.
        Assert.Equal(5000, PlayerData.Instance.Gold);
        Assert.Equal(CarTypeEnum.Car2, PlayerData.CarInformation.CurrentCar.CarType);
        var saved = Job.Saved();
        Assert.Equal(5000, saved.Gold);
        Assert.True(saved.CarInformations[1].IsBougth && saved.CarInformations[1].IsUseCar && !saved.CarInformations[0].IsUseCar);
        // The Garage button shows only on the car in use, which is now car 1 and no longer car 0.
        Assert.True(World.Find(Cars + "[1]/Garage").activeSelf);
        Assert.False(World.Find(Cars + "[0]/Garage").activeSelf);

        // A part at 20 colours the crash mark red and a part at 90 colours it yellow, while the
        // third car, with nothing changed, shows no mark.
        PlayerData.CarInformation.FindDamageInformationCar(CarTypeEnum.Car1).PartInformationCarList[0].ConditonalPart = 20f;
        PlayerData.CarInformation.FindDamageInformationCar(CarTypeEnum.Car2).PartInformationCarList[1].ConditonalPart = 90f;
        World.Run("click \"" + Cars + "[0]/Use\"");
        Assert.Equal(CarTypeEnum.Car1, PlayerData.CarInformation.CurrentCar.CarType);
        Assert.Equal("In use", Job.Text(Cars + "[0]/Use/Text"));
        Assert.Equal(Color.red, World.Find<Image>(Cars + "[0]/Crash").color);
        Assert.Equal(Color.yellow, World.Find<Image>(Cars + "[1]/Crash").color);
        Assert.False(World.Find(Cars + "[2]/Crash").activeSelf);
        Job.NoErrors();
    }

    [Fact]
    public void GarageButtonOpensUpgradesWithTheCarAndTheOrbitCamera()
    {
        World.Start();
        var menuCamera = World.Find("MainCamera").transform;
        World.Run("frames 50");
        // The menu camera turns on its own, and after 50 frames its yaw lies between 25 and 35
        // degrees.
        Assert.InRange(menuCamera.eulerAngles.y, 25f, 35f);

        // The Garage button swaps the garage panel for the upgrade panel, hides the menu camera
        // and points GarageCamera at the car spawned under CarSpawn.
        World.Run("click \"" + Missions + "[0]/Start\"", "click \"" + Cars + "[0]/Garage\"");
        Assert.True(World.Find("Canvas/Upgrade").activeSelf);
        Assert.False(World.Find("Canvas/Garage").activeSelf);
        Assert.False(menuCamera.gameObject.activeSelf);
        var car = World.Find("CarSpawn/Car1(Clone)");
        var camera = World.Find<CameraGarageManager>("GarageCamera");
        Assert.True(camera.gameObject.activeSelf);
        Assert.Same(car, camera.Target);
        Assert.Equal(CameraGarageManager.CamType.StartCam, camera._camType);
        // StartCam sits at (0, 1, -6) from the car, pitched 5° about x. That works out to about
        // (0, 1.52, -5.89): y = 1·cos5° + 6·sin5° and z = 1·sin5° − 6·cos5°.
        Job.Near(car.transform.position + Quaternion.Euler(5f, 0f, 0f) * new Vector3(0f, 1f, -6f), camera.transform.position);

        // After 80 frames the camera is in AutoCam and keeps turning, so the yaw changes over the
        // next 20 frames.
        World.Run("frames 80");
        Assert.Equal(CameraGarageManager.CamType.AutoCam, camera._camType);
        var yaw = camera.transform.eulerAngles.y;
        World.Run("frames 20");
        Assert.NotEqual(yaw, camera.transform.eulerAngles.y);

        // A mouse drag switches the camera to BodyCam, and releasing the mouse returns it to
        // AutoCam within 2 frames.
        World.Run("mouse down 900 500", "mouse move 1000 500", "mouse move 1100 500");
        Assert.Equal(CameraGarageManager.CamType.BodyCam, camera._camType);
        World.Run("mouse up 1100 500", "frames 2");
        Assert.Equal(CameraGarageManager.CamType.AutoCam, camera._camType);
        Job.NoErrors();
    }

    [Fact]
    public void UpgradesShowSlotsListPartsBuyAndUseThem()
    {
        World.Start();
        World.Run("click \"" + Missions + "[0]/Start\"", "click \"" + Cars + "[0]/Garage\"");
        Assert.Equal("Engine", Job.Text("Canvas/Upgrade/Slots/Engine/Name"));
        Assert.Equal("150", Job.Text("Canvas/Upgrade/Slots/Engine/Value"));
        Assert.Equal("Tires", Job.Text("Canvas/Upgrade/Slots/Buses/Name"));
        // The fill is the engine value over 230, the value reached with the turbo engine: 150 /
        // 230 ≈ 0.652.
        Assert.Equal(150f / 230f, World.Find<Image>("Canvas/Upgrade/Slots/Engine/Fill").fillAmount, 3);

        // Opening the Engine slot hides the slots and lists 3 parts, with the turbo engine last at
        // 2500.
        World.Run("click Canvas/Upgrade/Slots/Engine");
        Assert.False(World.Find("Canvas/Upgrade/Slots").activeSelf);
        Assert.Equal("Engine", Job.Text("Canvas/Upgrade/Parts/Name"));
        Assert.Equal(3, World.Find("Canvas/Upgrade/Parts/Scroll/Content").transform.childCount);
        Assert.Equal("Turbo engine", Job.Text(Parts + "[2]/Info/Name"));
        Assert.Equal("2500", Job.Text(Parts + "[2]/Cost"));
        // With 0 gold the purchase is refused with a status text and no Use button appears.
        World.Run("click \"" + Parts + "[2]/Buy\"");
        Assert.Equal("You do not have enough money", Job.Text("Canvas/Upgrade/Parts/Status/Text"));
        Assert.False(World.Find(Parts + "[2]/Use").activeSelf);

        // After backing out, cheating 10000 and reopening the slot, the purchase goes through:
        // 10000 − 2500 = 7500.
        World.Run("click Canvas/Upgrade/Parts/Back", "click Canvas/Upgrade/Back", "click Canvas/Garage/CheatButton",
            "click \"" + Cars + "[0]/Garage\"", "click Canvas/Upgrade/Slots/Engine", "click \"" + Parts + "[2]/Buy\"");
        Assert.Equal(7500, PlayerData.Instance.Gold);
        Assert.Equal("7500", Job.Text("Canvas/Upgrade/Parts/Money"));
        // A bought part is put in use at once, and its Use button is greyed out while it is in
        // use.
        Assert.Equal("In use", Job.Text(Parts + "[2]/Use/Text"));
        Assert.False(World.Find<Button>(Parts + "[2]/Use").interactable);
        // The saved file marks part 2 as bought and current and part 0 as no longer current.
        var engine = Job.Saved().InformationCarUpgrades[0].CarUpgrades.First(u => u.TypeUpgrade == TypeUpgradeEnum.Engine).UpgradeParts;
        Assert.True(engine[2].IsBought && engine[2].IsCurrent && !engine[0].IsCurrent);

        // Switching back to part 0 moves IsCurrent but keeps part 2 bought, so its button offers
        // Use again.
        World.Run("click \"" + Parts + "[0]/Use\"");
        engine = Job.Saved().InformationCarUpgrades[0].CarUpgrades.First(u => u.TypeUpgrade == TypeUpgradeEnum.Engine).UpgradeParts;
        Assert.True(engine[0].IsCurrent && !engine[2].IsCurrent && engine[2].IsBought);
        Assert.Equal("Use", Job.Text(Parts + "[2]/Use/Text"));
        World.Run("click \"" + Parts + "[2]/Use\"", "click Canvas/Upgrade/Parts/Back");
        // With the turbo engine back in use, the slot shows 230 and the fill is full.
        Assert.Equal("230", Job.Text("Canvas/Upgrade/Slots/Engine/Value"));
        Assert.Equal(1f, World.Find<Image>("Canvas/Upgrade/Slots/Engine/Fill").fillAmount, 3);
        Job.NoErrors();
    }

    [Fact]
    public void RepairCostsDamageTimesUnitCostAndNeedsTheGold()
    {
        World.Start();
        // Part 0 at 80 and part 2 at 70 add up to 20 + 30 = 50 points of damage.
        var parts = PlayerData.CarInformation.FindDamageInformationCar(CarTypeEnum.Car1).PartInformationCarList;
        parts[0].ConditonalPart = 80f;
        parts[2].ConditonalPart = 70f;
        World.Run("click \"" + Missions + "[0]/Start\"", "click \"" + Cars + "[0]/Garage\"");
        // At 500 for 50 points, the unit cost is 10 gold per point.
        Assert.Equal("500", Job.Text("Canvas/Upgrade/Repair/Cost"));
        Assert.True(World.Find("Canvas/Upgrade/Repair").activeSelf);
        // With 0 gold the repair click changes nothing.
        World.Run("click Canvas/Upgrade/Repair");
        Assert.Equal(80f, parts[0].ConditonalPart);

        // After 10000 from the cheat, repairing leaves 9500, sets every part to 100, hides the
        // repair button and writes the save.
        World.Run("click Canvas/Upgrade/Back", "click Canvas/Garage/CheatButton", "click \"" + Cars + "[0]/Garage\"",
            "click Canvas/Upgrade/Repair");
        Assert.Equal(9500, PlayerData.Instance.Gold);
        Assert.All(parts, part => Assert.Equal(100f, part.ConditonalPart));
        Assert.False(World.Find("Canvas/Upgrade/Repair").activeSelf);
        Assert.Equal(9500, Job.Saved().Gold);
        Assert.All(Job.Saved().InformationCarDamages[0].PartInformationCarList, part => Assert.Equal(100f, part.ConditonalPart));
        Job.NoErrors();
    }

    [Fact]
    public void WreckedCarIsRefusedOtherwiseTheMissionMapLoads()
    {
        World.Start();
        var engine = PlayerData.CarInformation.FindDamageInformationCar(CarTypeEnum.Car1).PartInformationCarList[0];
        engine.ConditonalPart = 30f;
        // An engine at 30 is refused with a message and the Menu scene stays; at 31 below, Map1
        // loads with the car.
        World.Run("click \"" + Missions + "[0]/Start\"", "click Canvas/Garage/StartButton", "frames 10");
        Assert.Equal("The car is too damaged. Repair it first.", Job.Text("Canvas/Garage/Message/Text"));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        engine.ConditonalPart = 31f;
        World.Run("click Canvas/Garage/StartButton", "frames 10");
        Assert.Equal("Map1", SceneManager.GetActiveScene().name);
        Assert.NotNull(World.Find("Car1(Clone)"));
        Job.NoErrors();
    }

    [Fact]
    public void LanguageButtonsSwitchTheTextsShown()
    {
        World.Start();
        Assert.Equal("First Steps", Job.Text(Missions + "[0]/Mission"));
        // The garage is reopened after each switch, and its texts follow the language chosen
        // before it opened.
        World.Run("click Canvas/Russian", "click \"" + Missions + "[0]/Start\"");
        Assert.Equal("Внедорожник", Job.Text(Cars + "[0]/Name"));
        Assert.Equal("Выбрано", Job.Text(Cars + "[0]/Use/Text"));
        World.Run("click Canvas/English", "click Canvas/Garage/Back", "click \"" + Missions + "[0]/Start\"");
        Assert.Equal("In use", Job.Text(Cars + "[0]/Use/Text"));
        Job.NoErrors();
    }

    [Fact]
    public void StoreButtonsOpenMarketUrls()
    {
        World.Start();
        // The host logs each OpenURL call, so the two store links are checked through the log.
        World.Run("click Canvas/RateUs", "click Canvas/MoreGames");
        Assert.Contains("OpenURL: market://details?id=com.game.offroad", World.Log);
        Assert.Contains(World.Log, line => line.StartsWith("OpenURL: market://search?q=pub:"));
        Job.NoErrors();
    }

    [Fact]
    public void DailyRewardShowsOnALaterStartOnANewDay()
    {
        World.Start();
        Assert.False(World.Find("DailyReward/Panel").activeSelf);
        Assert.Equal(0, PlayerData.Instance.Gold);
        // The date is written in invariant yyyy-MM-dd form as yesterday, so the next start falls
        // on a new day.
        var yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        PlayerPrefs.SetString("DailyReward.LastDate", yesterday);
        PlayerPrefs.Save();

        // The restart over the same folder shows the panel, adds 500 gold and writes it to the
        // save.
        World.Start(World.Folder);
        Assert.True(World.Find("DailyReward/Panel").activeSelf);
        Assert.Equal(500, PlayerData.Instance.Gold);
        Assert.Equal(500, Job.Saved().Gold);

        // A third start on the same day shows no panel and leaves the gold at 500.
        World.Start(World.Folder);
        Assert.False(World.Find("DailyReward/Panel").activeSelf);
        Assert.Equal(500, PlayerData.Instance.Gold);
        Job.NoErrors();
    }

    [Fact]
    public void CrossPromoShowsOncePerRun()
    {
        World.Start();
        Assert.True(World.Find("Canvas/CrossPromo/Banner").activeSelf);
        // The trip into a level and back to the menu through Pause must neither show the banner
        // again nor log a second cross-promo line.
        World.Level(1);
        World.Run("click Canvas/Gui/Pause", "click Canvas/Pause/Menu", "frames 10");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(World.Find("Canvas/CrossPromo/Banner").activeSelf);
        Assert.Single(World.Log, line => line.StartsWith("Cross-promo"));
        Job.NoErrors();
    }
}

/// <summary>
/// The jobs' common steps: texts, the saved profile, a mission entered and its dialog closed.
/// </summary>
static class Job
{
    public static string SavePath => Path.Combine(World.Folder, "playerInformation_v1_3.json");

    /// <summary>
    /// Reads the file on disk rather than memory, so asserts check what was really written;
    /// File.ReadAllText throws when the file is missing.
    /// </summary>
    public static SavePlayerData Saved() => JsonUtility.FromJson<SavePlayerData>(File.ReadAllText(SavePath));

    public static string Text(string path) => World.Find<Text>(path).text;

    public static GameObject Car => World.Find("Car1(Clone)");

    /// <summary>
    /// Compares the two positions within the default 0.01 distance, and the message shows both
    /// vectors when they differ.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", was " + actual);
    }

    /// <summary>
    /// A fresh game in the mission's map, its dialog closed, the start hold (2 s) over.
    /// </summary>
    public static void Drive(int mission)
    {
        World.Start();
        World.Level(mission);
        // Clicks Close at most five times, unlike LevelRuleTests.Play, which loops until the
        // dialog closes.
        for (var i = 0; i < 5 && World.Find("Canvas/Dialog").activeSelf; i++)
        {
            World.Run("click Canvas/Dialog/Close");
        }
        World.Run("frames 100");
    }

    /// <summary>
    /// A collision on the car at a point ahead (dz) and to the right (dx) of its middle.
    /// </summary>
    public static void Hit(float dx, float dz)
    {
        var p = Car.transform.position;
        // FormattableString.Invariant keeps '.' as the decimal mark; the offsets are added on
        // world axes.
        World.Run(FormattableString.Invariant($"hit Car1(Clone) {p.x + dx} {p.y} {p.z + dz}"));
    }

    public static void NoErrors()
    {
        // Fails on any line that contains Exception or starts with Error.
        Assert.DoesNotContain(World.Log, line => line.Contains("Exception") || line.StartsWith("Error"));
    }
}
