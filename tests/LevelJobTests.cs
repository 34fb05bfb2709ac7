// One test per job in a level (level start, driving, off-road, damage, winch, win, lose,
// pause, skip), played in the host's maps through its typed commands.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelJobTests
{
    /// <summary>
    /// Marks the part at index as bought and makes it the only current part of that upgrade type
    /// for Car1, so that a car spawned afterwards uses it. For example, Use(Engine, 1) on three
    /// parts leaves IsCurrent as false, true, false. An index past the end throws at the indexer
    /// before any flag changes.
    /// </summary>
    static void Use(TypeUpgradeEnum type, int index)
    {
        var parts = PlayerData.CarInformation.FindInformationUpgradeCar(CarTypeEnum.Car1, type).UpgradeParts;
        parts[index].IsBought = true;
        for (var i = 0; i < parts.Count; i++)
        {
            parts[i].IsCurrent = i == index;
        }
    }

    /// <summary>
    /// Gives the sprite of the first quest giver of that type. First throws when no giver matches,
    /// so the test fails at this call.
    /// </summary>
    static Sprite Giver(QuestGiverTypeEnum type) =>
        PlayerData.QuestGivers.QuestGiverInformationsList.First(giver => giver.QuestGiverType == type).QuestGiverSprite;

    /// <summary>
    /// The names of the navigation controller's current path points in order, so a route can be
    /// compared with an array such as P0 to P3.
    /// </summary>
    static string[] Route() => World.Find<NavigationController>("Nav").currentPath.Select(point => point.name).ToArray();

    [Fact]
    public void LevelStartSpawnsTheUpgradedCarShowsTheDialogAndTheRoute()
    {
        World.Start();
        // The upgrades are chosen after World.Start and before the level loads, so the car spawned
        // by Level(1) is built with the second engine, suspension and wheel parts.
        Use(TypeUpgradeEnum.Engine, 1);
        Use(TypeUpgradeEnum.Suspension, 1);
        Use(TypeUpgradeEnum.Buses, 1);
        World.Level(1);
        var car = Job.Car;
        var rcc = car.GetComponent<RCC_CarControllerV3>();
        Job.Near(new Vector3(0f, 1f, 0f), car.transform.position);
        Assert.Equal(70f, rcc.maxspeed);
        Assert.Equal(-0.55f, car.transform.Find("FL").localPosition.y, 3);
        Assert.Equal(0.45f, rcc.FrontLeftWheelCollider.wheelCollider.radius, 3);
        Assert.Equal("SuvBuses2", rcc.FrontLeftWheelCollider.wheelModel.name);

        Assert.Equal("The qualification track is covered in mud. Drive along the route to the finish.", Job.Text("Canvas/Dialog/Text"));
        Assert.Same(Giver(QuestGiverTypeEnum.giver1), World.Find<Image>("Canvas/Dialog/Giver").sprite);
        // The engine stays off while the dialog is open. The first Close only turns to the second
        // giver's page, and the engine starts only after the second Close hides the dialog.
        Assert.False(rcc.engineRunning);
        World.Run("click Canvas/Dialog/Close");
        Assert.Equal("Lower the tire pressure in deep mud, and use the winch if you get stuck.", Job.Text("Canvas/Dialog/Text"));
        Assert.Same(Giver(QuestGiverTypeEnum.giver2), World.Find<Image>("Canvas/Dialog/Giver").sprite);
        World.Run("click Canvas/Dialog/Close");
        Assert.False(World.Find("Canvas/Dialog").activeSelf);
        Assert.True(rcc.engineRunning);

        // Once the dialog is gone, the route holds all four points and the arrow sits under the
        // camera. Level 1 shows no timer, unlike level 2 in the water test.
        Assert.Equal(new[] { "P0", "P1", "P2", "P3" }, Route());
        Assert.Same(World.Find("Camera").transform, World.Find<NavigationController>("Nav").arrow.transform.parent);
        Assert.False(World.Find("Canvas/Gui/Timer").activeSelf);
        Job.NoErrors();
    }

    [Fact]
    public void GasDrivesRoutePointsTrimOrRerouteAndResetReturnsToTheLastPoint()
    {
        Job.Drive(1);
        World.Run("axis Vertical 1", "frames 50");
        Assert.True(Job.Car.transform.position.z > 1f);
        Assert.True(Job.Car.GetComponent<RCC_CarControllerV3>().speed > 10f);

        // Entering the side trigger reroutes the car past P0 and P1. Each Reset then puts the car
        // back at the point reached last: first the place tied to the side trigger, then, after P2
        // is entered, the next spot, within 0.2 each time.
        World.Run("enter Nav/Side Car1(Clone)");
        Assert.Equal(new[] { "P2", "P3" }, Route());
        World.Run("axis Vertical 0", "click Canvas/Gui/Reset");
        Job.Near(new Vector3(25f, 1f, 60f), Job.Car.transform.position, 0.2f);
        World.Run("enter Nav/P2 Car1(Clone)");
        Assert.Equal(new[] { "P3" }, Route());
        World.Run("click Canvas/Gui/Reset");
        Job.Near(new Vector3(0f, 1f, 80f), Job.Car.transform.position, 0.2f);
        Job.NoErrors();
    }

    [Fact]
    public void MudCutsTorqueSpeedAndGripUntilTirePressureLowGearAndDiffLockHelp()
    {
        Job.Drive(1);
        var car = Job.Car;
        var rcc = car.GetComponent<RCC_CarControllerV3>();
        var offroad = car.GetComponent<OffroadCarController>();
        // Twenty frames of gas get the car moving before the mud trigger. The two frames after it
        // let the off-road controller apply the mud values before they are read.
        World.Run("axis Vertical 1", "frames 20", "enter Zones/Mud Car1(Clone)", "frames 2");
        Assert.True(offroad.inDirt);
        // In mud the torque is the clean value 1500 divided by 90, the top speed is halved and the
        // grip stiffness is 0.2. Setting the tire slider to 0.8 brings the torque fully back to
        // 1500, but raises grip only to 0.4.
        Assert.Equal(1500f / 90f, rcc.engineTorque, 3);
        Assert.Equal(offroad.originalMaxSpeed / 2f, rcc.maxspeed);
        Assert.Equal(0.2f, rcc.FrontLeftWheelCollider.forwardFrictionCurve.stiffness);
        Assert.True(World.Find("Audio/Mud").GetComponent<AudioSource>().isPlaying);
        Assert.True(car.transform.Find("DirtParticles/Left").gameObject.activeSelf);
        Assert.True(car.transform.Find("DirtParticles/Left").GetComponent<ParticleSystem>().enableEmission);

        World.Run("value Canvas/CarGui/Tires 0.8");
        Assert.Equal(1500f, rcc.engineTorque);
        Assert.Equal(0.4f, rcc.FrontLeftWheelCollider.forwardFrictionCurve.stiffness);

        // The speed is sampled just before the swamp stay, and the stay must cut it to under half
        // of that.
        var speed = car.GetComponent<Rigidbody>().velocity.magnitude;
        World.Run("stay Zones/Swamp Car1(Clone)");
        Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude < speed / 2f);

        // Low gear and diff lock work as toggles. Clicking an Off button turns the mode on and
        // shows its On button, and clicking On turns it off again.
        World.Run("click Canvas/CarGui/LowOff");
        Assert.True(offroad.lowGear);
        Assert.Equal(5f, rcc.maxspeed);
        Assert.Equal(2, rcc.totalGears);
        Assert.True(World.Find("Canvas/CarGui/LowOn").activeSelf);
        Assert.False(World.Find("Canvas/CarGui/LowOff").activeSelf);
        World.Run("click Canvas/CarGui/DiffOff");
        Assert.True(rcc.difflock);
        Assert.Equal(50f, rcc.biasedWheelTorque);
        Assert.True(World.Find("Canvas/CarGui/DiffOn").activeSelf);

        // Turning low gear off and leaving the mud together restore the original top speed and
        // five gears, and hide the dirt particles.
        World.Run("click Canvas/CarGui/LowOn", "exit Zones/Mud Car1(Clone)", "frames 2");
        Assert.False(offroad.inDirt);
        Assert.Equal(offroad.originalMaxSpeed, rcc.maxspeed);
        Assert.Equal(5, rcc.totalGears);
        Assert.False(car.transform.Find("DirtParticles/Left").gameObject.activeSelf);
        Job.NoErrors();
    }

    [Fact]
    public void HitsDamageTheFacingPartByTheSpeedAndABrokenPartEndsTheRun()
    {
        Job.Drive(1);
        var car = Job.Car;
        var rcc = car.GetComponent<RCC_CarControllerV3>();
        var parts = PlayerData.CarInformation.FindDamageInformationCar(CarTypeEnum.Car1).PartInformationCarList;
        // A hundred frames of gas build up speed. The speed is read again before each hit because
        // the damage taken equals Damage(speed) at that moment.
        World.Run("axis Vertical 1", "frames 100");
        float speed = rcc.speed, maxSpeed = rcc.maxspeed;
        // This hit lands on the engine, as the assertions on that part show. The engine condition
        // also caps the top speed at maxSpeed × (0.1 + condition / 100); a condition of 60 leaves
        // 0.7 of the earlier top speed. Smoke shows only below 50.
        Job.Hit(0f, 5f);
        var engine = parts.First(part => part.NamePart == PartCarDamageEnum.Engine).ConditonalPart;
        Assert.Equal(100f - PlayerData.SettingDamage.Damage(speed), engine, 2);
        Assert.Equal(maxSpeed * (0.1f + engine / 100f), rcc.maxspeed, 2);
        Assert.Equal(engine < 50f, car.transform.Find("Engine/Explosions/Smoke").gameObject.activeSelf);

        speed = rcc.speed;
        // The hit at (3, 2) damages the front-right wheel, and that wheel's grip stiffness becomes
        // its condition divided by 100. For example, a condition of 80 gives 0.8.
        Job.Hit(3f, 2f);
        var wheel = parts.First(part => part.NamePart == PartCarDamageEnum.WheelFrontRight).ConditonalPart;
        Assert.Equal(100f - PlayerData.SettingDamage.Damage(speed), wheel, 2);
        Assert.Equal(wheel / 100f, rcc.FrontRightWheelCollider.forwardFrictionCurve.stiffness, 3);
        Assert.False(World.Find("Canvas/Lose").activeSelf);

        // Hits go on, at most ten more times, until some part is at 30 or below. The 110 frames
        // that follow are needed before the lose screen is checked.
        for (var i = 0; i < 10 && parts.Min(part => part.ConditonalPart) > 30f; i++)
        {
            Job.Hit(3f, 2f);
        }
        World.Run("frames 110");
        Assert.True(World.Find("Canvas/Lose").activeSelf);
        Assert.Equal("Your car is broken!", Job.Text("Canvas/Lose/Text"));
        // For a broken car Restart stays disabled, unlike a sunk car, where it is usable.
        Assert.False(World.Find<Button>("Canvas/Lose/Restart").interactable);
        var saved = Job.Saved().InformationCarDamages[0].PartInformationCarList;
        var conditions = parts.Select(part => part.ConditonalPart).ToArray();

        // Going back to the menu and starting the first level reaches the garage. There the
        // damaged car's Crash mark is red.
        World.Run("click Canvas/Lose/Menu", "frames 10", "click \"Canvas/Missions/Scroll/Content/LevelButton(Clone)[0]/Start\"");
        Assert.Equal(Color.red, World.Find<Image>("Canvas/Garage/Cars/CarButton(Clone)[0]/Crash").color);
        Job.NoErrors();
        // The save made as the run ends holds the breaking hit.
        Assert.Equal(conditions, saved.Select(part => part.ConditonalPart));
    }

    [Fact]
    public void WinchAttachesToATreeReelsTheCarAndReleases()
    {
        Job.Drive(1);
        var winch = World.Find<WinchLogic>("WinchLogic");
        World.Run("touch 960 540", "click Canvas/CarGui/Winch", "frames 20", "touch 100 100", "frames 2");
        Assert.False(winch.Attached);
        World.Run("touch 960 540", "frames 2");
        Assert.True(winch.Attached);
        Assert.Contains("The Winch's been attached to Tree1", World.Log);

        var z = Job.Car.transform.position.z;
        World.Run("down Canvas/CarGui/Reel", "frames 50", "up Canvas/CarGui/Reel");
        Assert.InRange(Job.Car.transform.position.z - z, 0.5f, 1.5f);
        World.Run("click Canvas/CarGui/Stop");
        Assert.False(winch.Attached);

        World.Run("click Canvas/CarGui/Winch", "frames 20", "touch 960 540", "frames 2");
        Assert.True(winch.Attached);
        Job.Car.transform.position = new Vector3(0f, 1f, 26f);
        World.Run("down Canvas/CarGui/Reel", "frames 2", "up Canvas/CarGui/Reel");
        Assert.False(winch.Attached);

        Job.Car.transform.position = new Vector3(0f, 1f, 0f);
        World.Run("click Canvas/CarGui/Winch", "frames 20", "touch 960 540", "frames 2");
        Assert.True(winch.Attached);
        Job.Car.transform.position = new Vector3(0f, 1f, -50f);
        World.Run("frames 2");
        Assert.False(winch.Attached);
        Job.NoErrors();
    }

    [Fact]
    public void FinishPaysTheRewardOpensTheNextMissionAndNextLoadsIt()
    {
        Job.Drive(1);
        // The reward counts up on the win screen. Twenty frames after the finish it is partway,
        // between 1 and 999, and forty frames later it reads the full 1000, which matches the gold
        // and the opened mission 2.
        World.Run("enter Finish Car1(Clone)", "frames 20");
        Assert.True(World.Find("Canvas/Win").activeSelf);
        Assert.InRange(int.Parse(Job.Text("Canvas/Win/Money")), 1, 999);
        World.Run("frames 40");
        Assert.Equal("1000", Job.Text("Canvas/Win/Money"));
        Assert.Equal(1000, PlayerData.Instance.Gold);
        Assert.Equal(2, PlayerData.MissionLevel);
        // The save is read before Next is clicked, so the final assertions check what was written
        // when the win screen opened.
        var saved = Job.Saved();
        Assert.True(World.Find("Canvas/Win/Next").activeSelf);
        Assert.True(World.Find("Canvas/Win/Menu").activeSelf);

        World.Run("click Canvas/Win/Next", "frames 10");
        // Next loads Map2 and sets the time scale back to 1 after the win screen, and the new
        // level opens on its own dialog.
        Assert.Equal("Map2", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("The winter track is icy. Reach the finish before the time runs out!", Job.Text("Canvas/Dialog/Text"));
        Job.NoErrors();
        // The save made as the win screen opens holds the reward and the opened mission.
        Assert.Equal(1000, saved.Gold);
        Assert.Equal(2, saved.FinishedMission);
    }

    [Fact]
    public void WaterAndTheTimerLoseWithTheReasonAndRestartReloads()
    {
        Job.Drive(1);
        // A hundred and ten frames after the car enters water, the lose screen shows the sinking
        // reason and time stops at scale 0.
        World.Run("enter Zones/Water Car1(Clone)", "frames 110");
        Assert.True(World.Find("Canvas/Lose").activeSelf);
        Assert.Equal("Your car has sunk!", Job.Text("Canvas/Lose/Text"));
        Assert.True(World.Find<Button>("Canvas/Lose/Restart").interactable);
        Assert.Equal(0f, Time.timeScale);

        // Restart shows an interstitial, hides the lose screen and reloads Map1. The river zone
        // there sinks the car in the same way.
        World.Run("click Canvas/Lose/Restart", "frames 10");
        Assert.Contains("Ad: interstitial shown", World.Log);
        Assert.False(World.Find("Canvas/Lose").activeSelf);
        Assert.Equal("Map1", SceneManager.GetActiveScene().name);
        World.Run("enter Zones/River Car1(Clone)", "frames 110");
        Assert.Equal("Your car has sunk!", Job.Text("Canvas/Lose/Text"));

        Job.Drive(2);
        // Level 2 shows the timer at 00:57. At 0.02 s of unscaled time per frame, 2900 frames are
        // 58 s and the next 200 bring that to 62 s, so the lose screen is not up at the first
        // check but shows the time-out reason by the second.
        Assert.True(World.Find("Canvas/Gui/Timer").activeSelf);
        Assert.Equal("00:57", Job.Text("Canvas/Gui/Timer/Text"));
        World.Run("frames 2900");
        Assert.False(World.Find("Canvas/Lose").activeSelf);
        World.Run("frames 200");
        Assert.Equal("Time is up!", Job.Text("Canvas/Lose/Text"));
        Job.NoErrors();
    }

    [Fact]
    public void PauseResumeFocusLossAndSteeringChoice()
    {
        World.Start();
        // The info panel pauses time while open, and its Close sets the time scale back to 1.
        World.Run("click Canvas/InfoButton");
        Assert.Equal(0f, Time.timeScale);
        World.Run("click \"Canvas/Info [X] /Panel/Close\"");
        Assert.Equal(1f, Time.timeScale);

        Job.Drive(1);
        // With the default arrows choice, neither tilt nor wheel steering is on. Tilt and Wheel
        // each switch on their own mode and switch off the other.
        Assert.False(RCC_Settings.instance.useAccelerometerForSteering || RCC_Settings.instance.useSteeringWheelForSteering);
        World.Run("click Canvas/Gui/Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(World.Find("Canvas/Pause").activeSelf);
        World.Run("click Canvas/Pause/Tilt");
        Assert.Equal(SteeringTypeEnum.Accelerometer, PlayerData.SteeringType);
        Assert.True(RCC_Settings.instance.useAccelerometerForSteering);
        Assert.False(RCC_Settings.instance.useSteeringWheelForSteering);
        World.Run("click Canvas/Pause/Wheel");
        Assert.True(RCC_Settings.instance.useSteeringWheelForSteering);
        Assert.False(RCC_Settings.instance.useAccelerometerForSteering);
        World.Run("click Canvas/Pause/Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(World.Find("Canvas/Pause").activeSelf);
        // The steering choice made in the pause menu is in the save.
        Assert.Equal(SteeringTypeEnum.SteeringWheel, Job.Saved().SteeringType);

        // Losing focus opens the pause menu and stops time just as the Pause button does. Choosing
        // Arrows turns both other steering modes off.
        World.Run("focus false");
        Assert.True(World.Find("Canvas/Pause").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        World.Run("click Canvas/Pause/Arrows", "click Canvas/Pause/Resume");
        Assert.False(RCC_Settings.instance.useAccelerometerForSteering || RCC_Settings.instance.useSteeringWheelForSteering);
        Job.NoErrors();
    }

    [Fact]
    public void SkipPlaysTheRewardedAdThenLoadsAndOpensTheNextMission()
    {
        Job.Drive(1);
        World.Run("enter Zones/Water Car1(Clone)", "frames 110");
        // A sunk car can skip the level. Skipping plays a rewarded ad, then sets both the current
        // and the finished mission to 2, loads Map2 and starts its task 2.
        Assert.True(World.Find<Button>("Canvas/Lose/Skip").interactable);
        World.Run("click Canvas/Lose/Skip", "frames 10");
        Assert.Contains("Ad: rewarded ad shown", World.Log);
        Assert.Equal(2, PlayerData.MissionLevel);
        Assert.Equal(2, PlayerData.MissionsConfig.FinishedMission);
        Assert.Equal("Map2", SceneManager.GetActiveScene().name);
        Assert.Equal(2, World.Find<TaskController>("TaskController").CurrentTask.Id);
        Job.NoErrors();
    }
}
