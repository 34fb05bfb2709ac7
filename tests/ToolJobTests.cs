// One test per remaining job: the tutorial, DLC maps, the small effects and the
// editor's context menus, played through the host's typed commands.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ToolJobTests
{
    /// <summary>
    /// Reads activeSelf, the object's own flag, so a child can count as active while a parent of it
    /// is inactive.
    /// </summary>
    static bool Active(string path) => World.Find(path).activeSelf;

    [Fact]
    public void TutorialSectionsStepsTiresAndWinchRunToTheFinish()
    {
        Job.Drive(0);
        Assert.True(Active("Tutor"));
        World.Run("axis Vertical 1", "frames 20", "click Tutor/Start");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Press the gas pedal to drive forward.", Job.Text("Tutor/Gas/Text"));
        Assert.Equal("Let's learn the basics of driving.", Job.Text("Canvas/Dialog/Text"));
        // The Vertical axis was held at 1 for 20 frames before Start, yet z must stay within ±0.01
        // of zero, so the car has not moved.
        Assert.InRange(Job.Car.transform.position.z, -0.01f, 0.01f);
        World.Run("click Tutor/Gas/Close");
        // Closing the gas panel is what brings timeScale back from 0 to 1.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("Tutor/Gas"));

        World.Run("enter Tutor/Zones/Steer Car1(Clone)");
        Assert.True(Active("Tutor/Steer"));
        Assert.Equal(0f, Time.timeScale);
        // The Steer zone's collider is disabled once it has fired, so a second enter cannot reopen
        // the panel.
        Assert.False(World.Find<BoxCollider>("Tutor/Zones/Steer").enabled);
        World.Run("click Tutor/Steer/Close", "enter Tutor/Zones/Mud Car1(Clone)");
        Assert.Equal("Mud ahead! Tire pressure will help you get through.", Job.Text("Canvas/Dialog/Text"));
        Assert.Equal("Lower the tire pressure to get through the mud.", Job.Text("Tutor/Tires/Text"));
        World.Run("frames 5");
        Assert.True(Active("Tutor/Tires"));
        // Setting the Tires slider to 0.8 both hides the Tires panel and shows the Drive panel, as
        // the next two asserts check.
        World.Run("value Canvas/CarGui/Tires 0.8");
        Assert.False(Active("Tutor/Tires"));
        Assert.True(Active("Tutor/Drive"));

        World.Run("click Tutor/Drive/Close", "enter Tutor/Zones/Stuck Car1(Clone)", "click Tutor/Winch/Close", "frames 10");
        Assert.Equal("Press the winch button.", Job.Text("Tutor/Winch/Text"));
        // While the Winch panel waits, the car carries a TutorialPosition component and its speed
        // stays under 0.2.
        Assert.NotNull(Job.Car.GetComponent<TutorialPosition>());
        Assert.True(Job.Car.GetComponent<Rigidbody>().velocity.magnitude < 0.2f);
        World.Run("click Canvas/CarGui/Winch");
        Assert.True(Active("Tutor/Tap"));
        World.Run("click Tutor/Tap/Close", "frames 20", "touch 960 540", "frames 2");
        Assert.True(Active("Tutor/Reel"));
        // After the Reel step, TutorialPosition is gone from the car and the Hold panel is not
        // shown.
        Assert.Null(Job.Car.GetComponent<TutorialPosition>());
        Assert.False(Active("Tutor/Hold"));

        World.Run("click Tutor/Reel/Close", "enter Tutor/Zones/WinchEnd Car1(Clone)");
        Assert.True(Active("Tutor/Out"));
        World.Run("click Tutor/Out/Close", "enter Finish Car1(Clone)", "frames 60");
        Assert.True(Active("Canvas/Win"));
        // The finish trigger plus 60 frames are enough for the Win panel to show and for
        // FinishedMission to reach 1.
        Assert.Equal(1, PlayerData.MissionsConfig.FinishedMission);
        Job.NoErrors();
    }

    [Fact]
    public void DlcDownloadsWithProgressThenItsMissionLoadsFromTheBundle()
    {
        // A fresh Start gives an empty save folder, so no DLC file is there yet.
        World.Start();
        World.Level(3);
        // Without the downloaded bundle, asking for mission 3 leaves the Menu scene active.
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        World.Run("click Canvas/Garage/Back", "click Canvas/Missions/DlcButton");
        Assert.True(Active("Canvas/Dlc/Download"));
        // Closing the panel cancels the download: no file stays, so Download shows again.
        World.Run("click Canvas/Dlc/Download", "click Canvas/Dlc/Close");
        // Polls up to 500 times with 20 ms sleeps, about 10 seconds, running one frame each time
        // so the cancel callback can log.
        for (var i = 0; i < 500 && !World.Log.Contains("Canceled"); i++)
        {
            System.Threading.Thread.Sleep(20);
            World.Run("frames 1");
        }
        // The cancelled download leaves no part1 file in the save folder's dlc directory.
        Assert.False(File.Exists(Path.Combine(World.Folder, "dlc", "part1")));
        World.Run("click Canvas/Missions/DlcButton");
        Assert.True(Active("Canvas/Dlc/Download"));
        World.Run("click Canvas/Dlc/Download");
        Assert.True(Active("Canvas/Dlc/Frame"));
        // The download runs on another thread; its callbacks come in during frames.
        for (var i = 0; i < 500 && !Active("Canvas/Dlc/Done"); i++)
        {
            // The sleep gives the download thread time; the following frame delivers its
            // callbacks.
            System.Threading.Thread.Sleep(20);
            World.Run("frames 1");
        }
        // Checked again after the loop, so running out of the 500 polls fails here rather than
        // later.
        Assert.True(Active("Canvas/Dlc/Done"));
        Assert.False(Active("Canvas/Dlc/Download"));
        Assert.Equal("100 %", Job.Text("Canvas/Dlc/Frame/Percent"));
        // The downloaded part1 must match, as text, the file under AssetBundles_Editor in the
        // repository's top folder.
        Assert.Equal(File.ReadAllText(Path.Combine(World.Root, "AssetBundles_Editor", "part1")),
            File.ReadAllText(Path.Combine(World.Folder, "dlc", "part1")));

        World.Run("click Canvas/Dlc/Close", "click Canvas/Missions/DlcButton");
        // With part1 now on disk, reopening the panel no longer shows Download.
        Assert.False(Active("Canvas/Dlc/Download"));
        World.Run("click Canvas/Dlc/Close");
        World.Level(3);
        World.Run("frames 10");
        // The same mission 3 that stayed in the Menu scene now loads DlcMap1 from the bundle.
        Assert.Equal("DlcMap1", SceneManager.GetActiveScene().name);
        Assert.Equal("A new soil test area is open. Drive the route and don't break the car.", Job.Text("Canvas/Dialog/Text"));
        Job.NoErrors();
    }

    [Fact]
    public void SmallEffectsPulseJitterHideMarkersShowTheNextTargetAndNamePopups()
    {
        World.Start();
        var level = World.Find("Canvas/Missions/Scroll/Content/LevelButton(Clone)[0]").transform;
        // Samples the level button's x scale once per frame over 80 frames to catch both ends of
        // its jitter.
        var jitter = Enumerable.Range(0, 80).Select(_ => { World.Run("frames 1"); return level.localScale.x; }).ToList();
        // Precision 3 rounds both values to three decimals, so 0.9704 passes but 0.9706 becomes
        // 0.971 and fails.
        Assert.Equal(0.97f, jitter.Min(), 3);
        Assert.Equal(1.03f, jitter.Max(), 3);

        World.Run("click \"Canvas/Missions/Scroll/Content/LevelButton(Clone)[0]/Start\"");
        var start = World.Find("Canvas/Garage/StartButton").transform;
        var pulse = Enumerable.Range(0, 80).Select(_ => { World.Run("frames 1"); return start.localScale.x; }).ToList();
        Assert.InRange(pulse.Min(), 0.85f, 0.92f);
        Assert.InRange(pulse.Max(), 0.99f, 1.04f);

        // The popup's object name carries its state: "[ ]" while closed, "[X]" once InfoButton
        // opens it.
        Assert.NotNull(World.Find("Canvas/Info [ ] "));
        World.Run("click Canvas/InfoButton");
        Assert.NotNull(World.Find("Canvas/Info [X] "));
        // The path has spaces in it, so it is quoted to stay one argument.
        World.Run("click \"Canvas/Info [X] /Panel/Close\"");

        World.Run("click Canvas/Garage/StartButton", "frames 10", "enter Targets/Target1 Car1(Clone)");
        // The target marker's renderer is off while the car is inside and back on after exit.
        Assert.False(World.Find<MeshRenderer>("Targets/Target1").enabled);
        World.Run("exit Targets/Target1 Car1(Clone)");
        Assert.True(World.Find<MeshRenderer>("Targets/Target1").enabled);
        Assert.False(Active("Targets/Target2"));
        World.Run("enter Zones/Checkpoint Car1(Clone)");
        Assert.True(Active("Targets/Target2"));
        // Entering the checkpoint shows Target2 and deactivates the checkpoint itself.
        Assert.False(Active("Zones/Checkpoint"));
        Job.NoErrors();
    }

    [Fact]
    public void ContextMenusDoWhatTheyName()
    {
        World.Start();
        World.Run("context Resources/MapsConfig MapsConfig DLC");
        Assert.All(Resources.Load<MapsConfig>("MapsConfig").MapsList, map => Assert.True(map.IsDlcMap && map.BandleName == "part1"));
        World.Run("context \"Canvas/Info [ ] \" Popup \"Get Name\"", "click Canvas/InfoButton");
        // After Get Name, opening the popup appends " [X] " to the name it already had, giving two
        // markers.
        Assert.NotNull(World.Find("Canvas/Info [ ]  [X] "));

        // Starts again on a new folder, so the DLC flags set above do not carry into the save
        // checks.
        World.Start();
        foreach (var item in new[] { "Save", "SetRewardMission", "SetNameMission", "SetNewCostPart", "SetMAXSpeed", "SetDescriptionMission", "DLC" })
        {
            // Save runs first among the items, which is why the save file is checked next.
            World.Run("context PlayerData PlayerData " + item);
        }
        Assert.True(File.Exists(Job.SavePath));
        var missions = PlayerData.MissionsConfig.MissionsList;
        Assert.All(missions, mission => Assert.Equal(800, mission.Reward));
        Assert.Equal("Mission-2.title", missions[0].Name);
        Assert.Equal("mission-1.missionDesc2", missions[1].DescriptionMissionList[1].Description);
        var engines = PlayerData.SettingUpgrades.SettingUpgrades.First(u => u.TypeUpgrade == TypeUpgradeEnum.Engine)
            .UpgradesCarTypeInformationList[0].UpgradeInformationsList;
        Assert.Equal(new[] { 0, 5000, 12500 }, engines.Select(part => part.Cost));
        Assert.Equal(new[] { 0f, 1f, 2f }, engines.Select(part => part.ValueUpgrade));
        Assert.All(PlayerData.MapsConfig.MapsList, map => Assert.True(map.IsDlcMap && map.BandleName == "part1"));
        // Sets progress by hand so Clear has something to reset.
        PlayerData.CarInformation.CarInformationList[1].IsBougth = true;
        PlayerData.MissionsConfig.FinishedMission = 2;
        World.Run("context PlayerData PlayerData Clear");
        Assert.False(File.Exists(Job.SavePath));
        Assert.False(PlayerData.CarInformation.CarInformationList[1].IsBougth);
        Assert.Equal(0, PlayerData.MissionsConfig.FinishedMission);

        Job.Drive(1);
        Assert.True(PlayerPrefs.HasKey("NotFirstTime"));
        World.Run("context GameManager GameManager \"Delete All Saves\"");
        // Delete All Saves removes the NotFirstTime key that driving a mission had set.
        Assert.False(PlayerPrefs.HasKey("NotFirstTime"));
        World.Run("context MissionPoints MissionaPoints Init", "context MissionPoints MissionaPoints \"Set tO point \"");
        Assert.Equal("Point2", MissionaPoints.instance["2"].name);
        Job.Near(Vector3.zero, World.Find("Targets/Target1").transform.position);

        World.Run("axis Vertical 1", "frames 50");
        Job.Hit(3f, 2f);
        Assert.True(Job.Car.GetComponent<RCC_CarControllerV3>().FrontRightWheelCollider.forwardFrictionCurve.stiffness < 1f);
        // Repear brings the wheel friction stiffness back to exactly 1 after the hit lowered it.
        World.Run("context Car1(Clone) CarDamageSystem Repear");
        Assert.Equal(1f, Job.Car.GetComponent<RCC_CarControllerV3>().FrontRightWheelCollider.forwardFrictionCurve.stiffness);

        // The gas is released before the teleport, and the car must then sit within 0.5 of the
        // finish point.
        World.Run("axis Vertical 0", "context GameManager GameManager \"Teleport To Finish\"");
        Job.Near(new Vector3(0f, 1f, 112f), Job.Car.transform.position, 0.5f);
        World.Run("context TaskController TaskController \"Complete Mission\"", "frames 2");
        Assert.True(Active("Canvas/Win"));
        Assert.Equal(1000, PlayerData.Instance.Gold);
        Job.NoErrors();
    }
}
