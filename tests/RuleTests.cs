// The rules the jobs rest on, outside a level: route search, damage settings, the car list, the
// saved profile, languages and DLC bundles.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DLCSystem;
using GM.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RuleTests
{
    [Fact]
    public void PathFounderTakesTheShortestRouteNotTheFewestLinks()
    {
        World.Start();
        NavPoint Point(float x, float z)
        {
            var point = new GameObject().AddComponent<NavPoint>();
            point.transform.position = new Vector3(x, 0f, z);
            point.navLinks = new List<NavPoint>();
            return point;
        }
        void Link(NavPoint a, NavPoint b)
        {
            a.navLinks.Add(b);
            b.navLinks.Add(a);
        }
        NavPoint start = Point(0f, 0f), far = Point(20f, 60f), c = Point(10f, 5f), e = Point(30f, 5f), end = Point(40f, 0f);
        var alone = Point(0f, 100f);
        Link(start, far);
        Link(far, end);
        Link(start, c);
        Link(c, e);
        Link(e, end);
        var founder = new PathFounder();
        founder.RefreshGraph(new[] { start, far, c, e, end, alone });

        founder.FoundPath(start, end, out var path);
        Assert.Equal(new[] { start, c, e, end }, path);
        founder.FoundPath(start, alone, out path);
        Assert.Null(path);
        founder.FoundPath(e, e, out path);
        Assert.Equal(new[] { e }, path);
    }

    [Fact]
    public void DamageSettingsGiveTheSideByAngleAndTheDamageBySpeed()
    {
        World.Start();
        var settings = Resources.Load<SettingDamageSystem>("SettingDamageSystem");

        Assert.Equal(SideEnum.Front, settings.GetSide(0f));
        Assert.Equal(SideEnum.FrontRight, settings.GetSide(60f));
        Assert.Equal(SideEnum.BackRight, settings.GetSide(135f));
        Assert.Equal(SideEnum.BackLeft, settings.GetSide(-135f));
        Assert.Equal(SideEnum.FrontLeft, settings.GetSide(-60f));
        foreach (var bound in new[] { 45f, 90f, 180f, -45f, -90f, -180f })
        {
            Assert.Equal(SideEnum.Front, settings.GetSide(bound));
        }
        // Below the last entry's speed: the last segment's slope, (100 - 40) / (120 - 60), times speed.
        Assert.Equal(0f, settings.Damage(0f));
        Assert.Equal(40f, settings.Damage(40f));
        Assert.Equal(75f, settings.Damage(120f));
        Assert.Equal(75f, settings.Damage(300f));
    }

    [Fact]
    public void CarListTotalsDamageFindsTheWorstPartAndClears()
    {
        World.Start();
        var cars = PlayerData.CarInformation;
        var parts = cars.FindDamageInformationCar(CarTypeEnum.Car1).PartInformationCarList;
        parts[0].ConditonalPart = 80f;
        parts[3].ConditonalPart = 50f;
        Assert.Equal(70f, cars.ConditionDamageCar(CarTypeEnum.Car1));
        Assert.Equal(50f, cars.FindMaxDamagePart(CarTypeEnum.Car1));

        cars.CarInformationList[0].IsUseCar = false;
        cars.CarInformationList[2].SetInformation(true, true);
        var engines = cars.FindInformationUpgradeCar(CarTypeEnum.Car3, TypeUpgradeEnum.Engine).UpgradeParts;
        engines[0].IsCurrent = false;
        engines[2].IsBought = engines[2].IsCurrent = true;
        cars.Clear();

        Assert.Equal(new[] { true, false, false }, cars.CarInformationList.Select(car => car.IsBougth));
        Assert.Equal(new[] { true, false, false }, cars.CarInformationList.Select(car => car.IsUseCar));
        foreach (var upgrade in cars.CarInformationList.SelectMany(car => car.InformationCarUpgrades))
        {
            Assert.Equal(upgrade.UpgradeParts.Select((part, i) => i == 0), upgrade.UpgradeParts.Select(part => part.IsBought));
            Assert.Equal(upgrade.UpgradeParts.Select((part, i) => i == 0), upgrade.UpgradeParts.Select(part => part.IsCurrent));
        }
        Assert.Empty(parts);
        Assert.Equal(0f, cars.ConditionDamageCar(CarTypeEnum.Car1));
        Assert.Equal(0f, cars.FindMaxDamagePart(CarTypeEnum.Car1));
    }

    [Fact]
    public void SavedProfileIsReadBackOnTheNextStart()
    {
        World.Start();
        var cars = PlayerData.CarInformation;
        PlayerData.Instance.Gold = 4321;
        PlayerData.SteeringType = SteeringTypeEnum.Accelerometer;
        PlayerData.MissionsConfig.FinishedMission = 2;
        cars.CarInformationList[0].IsUseCar = false;
        cars.CarInformationList[1].SetInformation(true, true);
        cars.FindDamageInformationCar(CarTypeEnum.Car2).PartInformationCarList[1].ConditonalPart = 55f;
        var engines = cars.FindInformationUpgradeCar(CarTypeEnum.Car2, TypeUpgradeEnum.Engine).UpgradeParts;
        engines[0].IsCurrent = false;
        engines[1].IsBought = engines[1].IsCurrent = true;
        World.Run("context PlayerData PlayerData Save");

        World.Start(World.Folder);
        cars = PlayerData.CarInformation;
        Assert.Equal(4321, PlayerData.Instance.Gold);
        Assert.Equal(SteeringTypeEnum.Accelerometer, PlayerData.SteeringType);
        Assert.Equal(2, PlayerData.MissionsConfig.FinishedMission);
        Assert.Equal(new[] { true, true, false }, cars.CarInformationList.Select(car => car.IsBougth));
        Assert.Equal(CarTypeEnum.Car2, cars.CurrentCar.CarType);
        Assert.Equal(55f, cars.FindDamageInformationCar(CarTypeEnum.Car2).PartInformationCarList[1].ConditonalPart);
        engines = cars.FindInformationUpgradeCar(CarTypeEnum.Car2, TypeUpgradeEnum.Engine).UpgradeParts;
        Assert.Equal(new[] { false, true, false }, engines.Select(part => part.IsCurrent));
    }

    [Fact]
    public void TextsAreEnglishUntilSwitchedAndAnUnknownKeyGivesTheKey()
    {
        World.Start();
        var texts = LocalizationService.Instance;
        Assert.Equal("Not enough money!", texts.GetTextByKey("Message.NoMoney"));
        Assert.Equal("No.Such.Key", texts.GetTextByKey("No.Such.Key"));
        World.Run("click Canvas/Russian");
        Assert.Equal("Недостаточно денег!", texts.GetTextByKey("Message.NoMoney"));
        Assert.Equal("No.Such.Key", texts.GetTextByKey("No.Such.Key"));
    }

    [Fact]
    public void DlcUrlIsTheEditorBundleInDebugAndTheServerInRelease()
    {
        World.Start();
        var dlc = DLCManager.Instance;
        var bundle = Path.Combine(World.Root, "AssetBundles_Editor", "part1");
        Assert.True(File.Exists(bundle));
        Assert.Equal("file://" + bundle, dlc.GetDLCUrl("part1"));

        dlc.CopyParams("https://dlc.example.com", "offroad", InitMode.On_Start, false);
        Assert.Equal("https://dlc.example.com/offroad/part1_Android", dlc.GetDLCUrl("part1"));
    }

    [Fact]
    public void DlcMapLoadsFromTheBundleOnceItIsInTheDlcFolder()
    {
        World.Start();
        var dlc = DLCManager.Instance;
        Assert.False(dlc.IsDLCDownloaded("part1"));
        Assert.False(dlc.LoadSceneFromDLC("part1", "DlcMap1"));

        InstallDlc();
        Assert.True(dlc.IsDLCDownloaded("part1"));
        World.Level(3);
        Assert.Equal("DlcMap1", SceneManager.GetActiveScene().name);
        Assert.Equal(3, GameManager.Instance.TaskController.CurrentTask.Id);
    }

    /// <summary>
    /// Puts the debug bundle where a finished download leaves it.
    /// </summary>
    internal static void InstallDlc()
    {
        var folder = Path.Combine(Application.persistentDataPath, "dlc");
        Directory.CreateDirectory(folder);
        File.Copy(Path.Combine(World.Root, "AssetBundles_Editor", "part1"), Path.Combine(folder, "part1"));
    }
}
