// The rules the jobs rest on inside a level: damage on the other sides, the timer, mission
// completion, skipping the last mission, diff lock on trucks, upgrades and the mission points.
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelRuleTests
{
    /// <summary>
    /// Unity names an instantiated copy of the Car1 prefab with this suffix, and every lookup and
    /// hit command in this class targets that object.
    /// </summary>
    const string Car = "Car1(Clone)";

    /// <summary>
    /// Into the mission's map with its dialog closed and the start hold (2 s) over.
    /// </summary>
    static void Play(int mission)
    {
        // The loop clicks Close for as long as the dialog stays active and has no upper bound,
        // unlike Job.Drive, which gives up after five clicks.
        World.Level(mission);
        while (World.Find("Canvas/Dialog").activeSelf)
        {
            World.Run("click Canvas/Dialog/Close");
        }
        // The 100 frames wait out the start hold from the summary, so the tests drive the car only
        // after this returns.
        World.Run("frames 100");
    }

    /// <summary>
    /// Hits the car at an offset from its middle and gives the speed it had.
    /// </summary>
    static float Hit(float x, float z)
    {
        // Position and speed are read before the hit command runs, so the returned speed is the
        // one the collision happened at, not the speed after the impact.
        var position = World.Find(Car).transform.position;
        var speed = World.Find<RCC_CarControllerV3>(Car).speed;
        // InvariantCulture keeps '.' as the decimal mark in every locale. The offsets are added on
        // world axes and are not turned by the car's heading, and y stays at the car's height.
        World.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "hit {0} {1} {2} {3}", Car, position.x + x, position.y, position.z + z));
        return speed;
    }

    /// <summary>
    /// Reads Car1's remaining condition for one part from the player's profile, which the asserts
    /// expect to be 100 minus the damage taken.
    /// </summary>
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
        // Full throttle for 50 frames gets the car moving, because damage is taken from speed.
        World.Run("axis Vertical 1", "frames 50");
        // Each tuple is an offset from the car's middle and the part expected to take the hit:
        // negative X means left, positive X right, and negative Z the back.
        var hits = new (float X, float Z, PartCarDamageEnum Part)[]
        {
            (-2f, 1f, PartCarDamageEnum.WheelFrontLeft),
            (-2f, -3f, PartCarDamageEnum.WheelBackLeft),
            (2f, -3f, PartCarDamageEnum.WheelBackRight),
        };
        foreach (var hit in hits)
        {
            var speed = Hit(hit.X, hit.Z);
            // Damage(0) is 0, so a hit on a car standing still would leave the part at 100 and
            // pass the next assert without proving anything.
            Assert.True(speed > 5f);
            // Each hit lands on a different part, so earlier hits do not lower the part checked
            // here; the values are compared to 3 decimal places.
            Assert.Equal(100f - PlayerData.SettingDamage.Damage(speed), Condition(hit.Part), 3);
        }
        Assert.False(World.Find("Canvas/Lose").activeSelf);
    }

    [Fact]
    public void ClearedProfileStillTakesDamageInTheNextLevel()
    {
        World.Start();
        // The profile is cleared through the host's context command before the level loads, and
        // the Engine part must then start again from 100.
        World.Run("context PlayerData PlayerData Clear");
        Play(1);
        World.Run("axis Vertical 1", "frames 50");
        // A hit straight ahead (x 0, z 3) lands on the Engine part, which is the one checked
        // below.
        var speed = Hit(0f, 3f);

        // The log is checked first, so a thrown exception is reported as such rather than as a
        // wrong condition value.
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
        // After one update the label shows 00:01 and after two it shows 00:00, yet about 50 more
        // updates pass before the end. The display therefore drops to whole seconds once less than
        // one second remains.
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
        // The end is reached between the 51st and 61st update, and the event is raised exactly
        // once even though updates continue past zero.
        Assert.Equal(1, ends);

        var stopped = new TimerBehaviour(0.01f);
        stopped.TimerEnd += () => ends++;
        // Stopping before any update means 0.01 s never runs out, and ends keeps the 1 counted
        // from the first timer.
        stopped.TimerStop();
        for (var i = 0; i < 10; i++)
        {
            stopped.UpdateTimer();
        }
        Assert.Equal(1, ends);
        // Both timers drive the one GameManager label, so stopping the second timer hides it.
        Assert.False(label.activeSelf);
    }

    /// <summary>
    /// Row one finishes mission 1 with progress already at 4, and the progress must stay 4. Row two
    /// finishes mission 3 from 0, raising progress to 4. After mission 3 the next mission stays 3.
    /// </summary>
    [Theory]
    [InlineData(1, 4, 4, 2)]
    [InlineData(3, 0, 4, 3)]
    public void FinishGivesTheRewardOpensTheNextMissionAndNeverLowersProgress(int mission, int finishedBefore, int finishedAfter, int nextMission)
    {
        World.Start();
        // Mission 3 is played in DlcMap1, which does not load until the bundle is on disk.
        RuleTests.InstallDlc();
        PlayerData.MissionsConfig.FinishedMission = finishedBefore;
        Play(mission);
        World.Run("enter Finish " + Car);

        // A fresh profile starts with 0 gold, so after one finish the gold equals that mission's
        // reward.
        Assert.Equal(PlayerData.MissionsConfig.MissionsList.First(m => m.Id == mission).Reward, PlayerData.Instance.Gold);
        Assert.Equal(finishedAfter, PlayerData.MissionsConfig.FinishedMission);
        Assert.Equal(nextMission, PlayerData.MissionLevel);
        Assert.True(World.Find("Canvas/Win").activeSelf);
    }

    [Fact]
    public void SkipOnTheLastMissionReplaysIt()
    {
        World.Start();
        RuleTests.InstallDlc();
        Play(3);
        // Entering the water loses the mission. The frames let the lose screen appear before Skip
        // is clicked and let the map reload afterwards.
        World.Run("enter Zones/Water " + Car, "frames 110", "click Canvas/Lose/Skip", "frames 10");

        Assert.Equal(3, PlayerData.MissionLevel);
        Assert.Equal("DlcMap1", SceneManager.GetActiveScene().name);
        Assert.Equal(3, GameManager.Instance.TaskController.CurrentTask.Id);
        Assert.DoesNotContain(World.Log, line => line.Contains("Exception"));
    }

    [Fact]
    public void DiffLockLeavesTheControllerOffOnTrucks()
    {
        World.Start();
        var cars = PlayerData.CarInformation.CarInformationList;
        // Car 0 is taken out of use and the third car is bought and put in use, so the level
        // spawns the third car instead.
        cars[0].IsUseCar = false;
        cars[2].SetInformation(true, true);
        World.Level(1);
        var rcc = World.Find<RCC_CarControllerV3>(cars[2].CarType + "(Clone)");

        // The DiffOff and DiffOn clicks swap which button is shown, but the controller's difflock
        // stays false after both.
        World.Run("click Canvas/CarGui/DiffOff");
        Assert.False(rcc.difflock);
        Assert.True(World.Find("Canvas/CarGui/DiffOn").activeSelf);
        Assert.False(World.Find("Canvas/CarGui/DiffOff").activeSelf);

        World.Run("click Canvas/CarGui/DiffOn");
        Assert.False(rcc.difflock);
        Assert.True(World.Find("Canvas/CarGui/DiffOff").activeSelf);
    }

    [Fact]
    public void EngineUpgradeSetsTopSpeedToBasePlusValueAndShowsOnlyThatPart()
    {
        World.Start();
        Play(1);
        var upgrades = World.Find<CarUpgardeSystem>(Car);
        upgrades.SetUpgrade(TypeUpgradeEnum.Engine, NameUpgradeEnum.SuvEngineType3, 20f);
        // The later upgrade replaces the earlier one: 70 is the base plus 10, so the base is 60.
        // Had the two values added up, the result would be 90.
        upgrades.SetUpgrade(TypeUpgradeEnum.Engine, NameUpgradeEnum.SuvEngineType2, 10f);

        Assert.Equal(70f, World.Find<RCC_CarControllerV3>(Car).maxspeed);
        Assert.Equal(70f, World.Find<OffroadCarController>(Car).originalMaxSpeed);
        // Checks engine models 1 to 3 in order, and only model 2, the one set last, is active.
        Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(i => World.Find(Car + "/Parts/Engine/SuvEngineType" + i).activeSelf));
    }

    [Fact]
    public void MissionPointWithoutThatNumberIsNull()
    {
        World.Start();
        World.Level(1);
        // The indexer takes a string key and returns null for a number that has no point, rather
        // than throwing.
        Assert.Null(MissionaPoints.instance["7"]);
    }
}
