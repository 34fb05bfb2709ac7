// The rules the jobs rest on inside a level: damage by collisions, the timer, mission completion,
// skipping a level, mud, low gear and diff lock, upgrades and the mission points.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelRuleTests
{
    const string Car = "Car1(Clone)";

    /// <summary>
    /// Into the mission's map with its dialog closed and the start hold (2 s) over.
    /// </summary>
    static void Play(int mission)
    {
        World.Level(mission);
        while (World.Find("Canvas/Dialog").activeSelf)
        {
            World.Run("click Canvas/Dialog/Close");
        }
        World.Run("frames 100");
    }

    /// <summary>
    /// Hits the car at an offset from its middle and gives the speed it had.
    /// </summary>
    static float Hit(float x, float z)
    {
        var position = World.Find(Car).transform.position;
        var speed = World.Find<RCC_CarControllerV3>(Car).speed;
        World.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "hit {0} {1} {2} {3}", Car, position.x + x, position.y, position.z + z));
        return speed;
    }

    static float Condition(PartCarDamageEnum part)
    {
        return PlayerData.CarInformation.FindDamageInformationCar(CarTypeEnum.Car1).PartInformationCarList
            .Find(info => info.NamePart == part).ConditonalPart;
    }

    [Fact]
    public void HitOnASideDamagesThePartFacingItBySpeed()
    {
        World.Start();
        Play(1);
        World.Run("axis Vertical 1", "frames 50");
        var hits = new (float X, float Z, PartCarDamageEnum Part)[]
        {
            (0f, 3f, PartCarDamageEnum.Engine),
            (-2f, 1f, PartCarDamageEnum.WheelFrontLeft),
            (2f, 1f, PartCarDamageEnum.WheelFrontRight),
            (-2f, -3f, PartCarDamageEnum.WheelBackLeft),
            (2f, -3f, PartCarDamageEnum.WheelBackRight),
        };
        foreach (var hit in hits)
        {
            var speed = Hit(hit.X, hit.Z);
            Assert.True(speed > 5f);
            Assert.Equal(100f - PlayerData.SettingDamage.Damage(speed), Condition(hit.Part), 3);
        }
        Assert.False(World.Find("Canvas/Lose").activeSelf);
    }

    [Fact]
    public void PartAtTheMinimumEndsTheRunWithRestartDisabled()
    {
        World.Start();
        PlayerData.CarInformation.FindDamageInformationCar(CarTypeEnum.Car1).PartInformationCarList[1].ConditonalPart = 35f;
        Play(1);
        World.Run("axis Vertical 1", "frames 25");
        Hit(-2f, 1f);
        World.Run("frames 110");

        Assert.True(Condition(PartCarDamageEnum.WheelFrontLeft) <= 30f);
        Assert.True(World.Find("Canvas/Lose").activeSelf);
        Assert.Equal("Your car is broken!", World.Find<Text>("Canvas/Lose/Text").text);
        Assert.False(World.Find<Button>("Canvas/Lose/Restart").interactable);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void ClearedProfileStillTakesDamageInTheNextLevel()
    {
        World.Start();
        World.Run("context PlayerData PlayerData Clear");
        Play(1);
        World.Run("axis Vertical 1", "frames 50");
        var speed = Hit(0f, 3f);

        Assert.DoesNotContain(World.Log, line => line.Contains("Exception"));
        Assert.Equal(100f - PlayerData.SettingDamage.Damage(speed), Condition(PartCarDamageEnum.Engine), 3);
    }

    [Fact]
    public void TimerCountsDownFiresOnceAndStopPreventsIt()
    {
        World.Start();
        World.Level(1);
        var label = GameManager.Instance.TimerLabel;
        var ends = 0;
        var timer = new TimerBehaviour(1.03f);
        timer.TimerEnd += () => ends++;
        Assert.True(label.activeSelf);
        timer.UpdateTimer();
        Assert.Equal("00:01", GameManager.Instance.TimerLabelText.text);
        timer.UpdateTimer();
        Assert.Equal("00:00", GameManager.Instance.TimerLabelText.text);
        for (var i = 0; i < 49; i++)
        {
            timer.UpdateTimer();
        }
        Assert.Equal(0, ends);
        for (var i = 0; i < 10; i++)
        {
            timer.UpdateTimer();
        }
        Assert.Equal(1, ends);

        var stopped = new TimerBehaviour(0.01f);
        stopped.TimerEnd += () => ends++;
        stopped.TimerStop();
        for (var i = 0; i < 10; i++)
        {
            stopped.UpdateTimer();
        }
        Assert.Equal(1, ends);
        Assert.False(label.activeSelf);
    }

    [Theory]
    [InlineData(1, 0, 2, 2)]
    [InlineData(1, 4, 4, 2)]
    [InlineData(3, 0, 4, 3)]
    public void FinishGivesTheRewardOpensTheNextMissionAndNeverLowersProgress(int mission, int finishedBefore, int finishedAfter, int nextMission)
    {
        World.Start();
        RuleTests.InstallDlc();
        PlayerData.MissionsConfig.FinishedMission = finishedBefore;
        Play(mission);
        World.Run("enter Finish " + Car);

        Assert.Equal(PlayerData.MissionsConfig.MissionsList.First(m => m.Id == mission).Reward, PlayerData.Instance.Gold);
        Assert.Equal(finishedAfter, PlayerData.MissionsConfig.FinishedMission);
        Assert.Equal(nextMission, PlayerData.MissionLevel);
        Assert.True(World.Find("Canvas/Win").activeSelf);
    }

    [Fact]
    public void SkipOnTheLoseScreenOpensAndLoadsTheNextMission()
    {
        World.Start();
        Play(1);
        World.Run("enter Zones/Water " + Car, "frames 110", "click Canvas/Lose/Skip", "frames 10");

        Assert.Equal(2, PlayerData.MissionLevel);
        Assert.Equal(2, PlayerData.MissionsConfig.FinishedMission);
        var saved = JsonUtility.FromJson<SavePlayerData>(File.ReadAllText(Path.Combine(World.Folder, "playerInformation_v1_3.json")));
        Assert.Equal(2, saved.FinishedMission);
        Assert.Equal("Map2", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameManager.Instance.TaskController.CurrentTask.Id);
    }

    [Fact]
    public void LowGearCapsTopSpeedAtFiveAndOffRestoresTheOriginal()
    {
        World.Start();
        Play(1);
        var rcc = World.Find<RCC_CarControllerV3>(Car);
        var original = World.Find<OffroadCarController>(Car).originalMaxSpeed;

        World.Run("click Canvas/CarGui/LowOff");
        Assert.Equal(5f, rcc.maxspeed);
        Assert.Equal(2, rcc.totalGears);
        Assert.True(World.Find("Canvas/CarGui/LowOn").activeSelf);
        Assert.False(World.Find("Canvas/CarGui/LowOff").activeSelf);

        World.Run("click Canvas/CarGui/LowOn");
        Assert.True(original > 5f);
        Assert.Equal(original, rcc.maxspeed);
        Assert.Equal(5, rcc.totalGears);
        Assert.True(World.Find("Canvas/CarGui/LowOff").activeSelf);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(2, false)]
    public void DiffLockSwitchesTheControllerExceptOnTrucks(int car, bool switchesController)
    {
        World.Start();
        var cars = PlayerData.CarInformation.CarInformationList;
        cars[0].IsUseCar = false;
        cars[car].SetInformation(true, true);
        World.Level(1);
        var rcc = World.Find<RCC_CarControllerV3>(cars[car].CarType + "(Clone)");

        World.Run("click Canvas/CarGui/DiffOff");
        Assert.Equal(switchesController, rcc.difflock);
        Assert.True(World.Find("Canvas/CarGui/DiffOn").activeSelf);
        Assert.False(World.Find("Canvas/CarGui/DiffOff").activeSelf);

        World.Run("click Canvas/CarGui/DiffOn");
        Assert.False(rcc.difflock);
        Assert.True(World.Find("Canvas/CarGui/DiffOff").activeSelf);
    }

    [Fact]
    public void MudCutsTorqueAndTopSpeedUntilTheTiresAreReleased()
    {
        World.Start();
        Play(1);
        var rcc = World.Find<RCC_CarControllerV3>(Car);
        var offroad = World.Find<OffroadCarController>(Car);
        var power = rcc.engineTorque;

        World.Run("enter Zones/Mud " + Car);
        Assert.True(offroad.inDirt);
        Assert.Equal(power / 90f, rcc.engineTorque);
        Assert.Equal(offroad.originalMaxSpeed / 2f, rcc.maxspeed);

        World.Run("value Canvas/CarGui/Tires 0.7");
        Assert.Equal(power, rcc.engineTorque);

        World.Run("exit Zones/Mud " + Car);
        Assert.False(offroad.inDirt);
        Assert.Equal(offroad.originalMaxSpeed, rcc.maxspeed);
    }

    [Fact]
    public void EngineUpgradeSetsTopSpeedToBasePlusValueAndShowsOnlyThatPart()
    {
        World.Start();
        Play(1);
        var upgrades = World.Find<CarUpgardeSystem>(Car);
        upgrades.SetUpgrade(TypeUpgradeEnum.Engine, NameUpgradeEnum.SuvEngineType3, 20f);
        upgrades.SetUpgrade(TypeUpgradeEnum.Engine, NameUpgradeEnum.SuvEngineType2, 10f);

        Assert.Equal(70f, World.Find<RCC_CarControllerV3>(Car).maxspeed);
        Assert.Equal(70f, World.Find<OffroadCarController>(Car).originalMaxSpeed);
        Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(i => World.Find(Car + "/Parts/Engine/SuvEngineType" + i).activeSelf));
    }

    [Fact]
    public void MissionPointsAreFoundByTheDigitsInTheirNames()
    {
        World.Start();
        World.Level(1);
        var points = MissionaPoints.instance;
        Assert.Same(World.Find("MissionPoints/Point2").transform, points["2"]);
        Assert.Null(points["7"]);

        points.Point = "3";
        World.Run("context MissionPoints MissionaPoints \"Set tO point \"");
        Assert.Equal(World.Find("MissionPoints/Point3").transform.position, World.Find("Targets/Target1").transform.position);
    }
}
