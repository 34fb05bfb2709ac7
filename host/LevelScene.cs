// Stands in for the Unity scene files of the maps ("Map1", "Map2", "DlcMap1", the NameScene values
// of the maps config): builds their objects in code and wires their serialized fields and
// buttons' onClick as the scene files would. All maps share one layout; they differ in missions.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class LevelScene
{
    public const int GroundLayer = 8;
    public const int TreeLayer = 9;

    /// <summary>
    /// The route runs north (+z) from its start point at the origin. The winch tree stands
    /// straight ahead of the start, so a tap at the screen's centre from the start camera hits it.
    /// </summary>
    public static readonly Vector3 WinchTreePosition = new Vector3(0f, 0f, 30f);

    struct MissionSpec
    {
        public int Id;
        public bool IsTutor;
        public float TimeLimit;
    }

    public static void Register()
    {
        EngineHost.RegisterScene("Map1", () => BuildMap(Mission(0, isTutor: true), Mission(1)));
        EngineHost.RegisterScene("Map2", () => BuildMap(Mission(2, timeLimit: 60f)));
        EngineHost.RegisterScene("DlcMap1", () => BuildMap(Mission(3)));
    }

    static MissionSpec Mission(int id, bool isTutor = false, float timeLimit = 0f)
    {
        return new MissionSpec { Id = id, IsTutor = isTutor, TimeLimit = timeLimit };
    }

    /// <summary>
    /// GameManager comes last: its Awake picks the mission, which needs every other object.
    /// </summary>
    static void BuildMap(params MissionSpec[] missions)
    {
        // The buttons call the GameManager made at the end.
        GameManager gm = null;

        BuildGround();
        BuildTrees();
        var targets = BuildTargets();
        BuildZones(targets);
        BuildMissionPoints(targets);
        BuildCamera();
        var nav = BuildNavigation(out var route);
        var audio = BuildAudio();

        var canvas = Build.Go("Canvas");
        var gui = Build.Go("Gui", canvas);
        Build.Button("Pause", gui, "Pause", () =>
        {
            gm.Pause();
            gm.PauseMenuGameObject.SetActive(true);
        });
        Build.Button("Reset", gui, "Reset", () => gm.ResetCar());
        var timer = Build.Go("Timer", gui);
        var timerText = Build.Text("Text", timer, "00:00");

        WinchLogic winch = null;
        var carGui = Build.Go("CarGui", canvas);
        var lowOn = Build.Button("LowOn", carGui, "Low gear: on", () => gm.LowGear()).gameObject;
        var lowOff = Build.Button("LowOff", carGui, "Low gear: off", () => gm.LowGear()).gameObject;
        var diffOn = Build.Button("DiffOn", carGui, "Diff lock: on", () => gm.DiffLock()).gameObject;
        var diffOff = Build.Button("DiffOff", carGui, "Diff lock: off", () => gm.DiffLock()).gameObject;
        lowOn.SetActive(false);
        diffOn.SetActive(false);
        var winchButton = Build.Button("Winch", carGui, "Winch", () => winch.CanAttach(true));
        var reel = Build.Button("Reel", carGui, "Reel");
        Build.Add<EventTrigger>(reel.gameObject);
        var stop = Build.Button("Stop", carGui, "Stop", () => winch.StopDragging());
        // Below the 0.65 at which mud stops holding the car back.
        var tires = Build.Scrollbar("Tires", carGui);
        tires.value = 0.5f;
        Build.Add<RCC_MobileButtons>(carGui).tireReleaseScrollbar = tires;
        var dirtImage = Build.Image("Dirt", canvas);

        var textManager = BuildDialog(canvas);
        var pause = BuildPause(canvas, () => gm);
        var winScreen = BuildWin(canvas, () => gm);
        var lose = Build.Go("Lose", canvas, false);
        var loseText = Build.Text("Text", lose);
        var restart = Build.Button("Restart", lose, "Restart", () => gm.Restart());
        Build.Button("Menu", lose, "Menu", () => gm.Menu());
        Build.Add<SkipLevelButton>(Build.Button("Skip", lose, "Skip level").gameObject);
        var loadingScreen = BuildLoading(canvas);

        var finish = Build.Go("Finish");
        Build.Add<MeshRenderer>(finish);
        Trigger(finish, new Vector3(0f, 3f, 0f), new Vector3(10f, 6f, 10f));
        Build.Add<FinishMission>(finish);

        winch = Build.Add<WinchLogic>(Build.Go("WinchLogic"));
        winch.dragButton = reel;
        winch.stopButton = stop;
        winch.inputMask = 1 << TreeLayer;
        winch.groundMask = 1 << GroundLayer;

        if (missions.Any(mission => mission.IsTutor))
        {
            BuildTutorial(winchButton, tires);
        }

        var task = Build.Add<TaskController>(Build.Go("TaskController"));
        task.GetComponent<SphereCollider>().isTrigger = true;
        task.WinScreen = winScreen;
        task.LoseScreen = lose;
        task.TextManager = textManager;
        task.GameGui = new[] { carGui };
        task.FiishPrefab = finish;
        var career = new Task[missions.Length];
        for (var i = 0; i < missions.Length; i++)
        {
            career[i] = NewTask(missions[i], new List<NavPoint> { route[0], route[route.Count - 1] });
        }
        task.holder = new[] { new TaskHolder { career = career } };

        gm = Build.Add<GameManager>(Build.Go("GameManager"));
        gm.TaskController = task;
        gm.NavigationController = nav;
        gm.LoseScreen = lose;
        gm.PauseMenuGameObject = pause;
        gm.LoseText = loseText;
        gm.TextManager = textManager;
        gm.PointReset = route[0].gameObject;
        Build.Set(gm, "_layerSpawn", (LayerMask)(1 << GroundLayer));
        gm.CommonGui = gui;
        gm.CommonCarGui = carGui;
        gm.MissionInPauseText = pause.transform.Find("Mission").GetComponent<Text>();
        gm.TimerLabel = timer;
        gm.TimerLabelText = timerText;
        gm.LowOnButton = lowOn;
        gm.LowOffButton = lowOff;
        gm.DiffLockOnButton = diffOn;
        gm.DiffLockOffButton = diffOff;
        Build.Set(gm, "_btnRestart", restart);
        gm.DirtImage = dirtImage;
        gm.MudAudioSource = audio.transform.Find("Mud").GetComponent<AudioSource>();
        gm.SplashAudioSource = audio.transform.Find("Splash").GetComponent<AudioSource>();
        gm.LoadingScreen = loadingScreen;
    }

    /// <summary>
    /// Task has only a copy constructor, so a scene's task is made without one and filled in, as
    /// the scene file's data would be.
    /// </summary>
    static Task NewTask(MissionSpec mission, List<NavPoint> pathPoints)
    {
        var task = (Task)RuntimeHelpers.GetUninitializedObject(typeof(Task));
        task.Id = mission.Id;
        task.pathPoints = pathPoints;
        task.IsOnTimer = mission.TimeLimit > 0f;
        task.TimeLimit = mission.TimeLimit;
        task.IsTutor = mission.IsTutor;
        return task;
    }

    static BoxCollider Trigger(GameObject go, Vector3 center, Vector3 size)
    {
        var box = Build.Add<BoxCollider>(go);
        box.isTrigger = true;
        box.center = center;
        box.size = size;
        return box;
    }

    static GameObject Place(string name, GameObject parent, Vector3 position, bool active = true)
    {
        var go = Build.Go(name, parent, active);
        go.transform.position = position;
        return go;
    }

    static void BuildGround()
    {
        var ground = Build.Go("Ground");
        ground.layer = GroundLayer;
        var box = Build.Add<BoxCollider>(ground);
        box.center = new Vector3(0f, -0.5f, 100f);
        box.size = new Vector3(400f, 1f, 400f);
    }

    static void BuildTrees()
    {
        var trees = Build.Go("Trees");
        var positions = new[] { WinchTreePosition, new Vector3(-12f, 0f, 70f), new Vector3(12f, 0f, 110f) };
        for (var i = 0; i < positions.Length; i++)
        {
            var tree = Place("Tree" + (i + 1), trees, positions[i]);
            tree.layer = TreeLayer;
            var box = Build.Add<BoxCollider>(tree);
            box.center = new Vector3(0f, 5f, 0f);
            box.size = new Vector3(2f, 10f, 2f);
        }
    }

    /// <summary>
    /// Two markers on the route; the second shows when the checkpoint is reached.
    /// </summary>
    static GameObject BuildTargets()
    {
        var targets = Build.Go("Targets");
        for (var i = 1; i <= 2; i++)
        {
            var target = Place("Target" + i, targets, new Vector3(0f, 0f, 40f * i), i == 1);
            Build.Add<MeshRenderer>(target);
            Trigger(target, new Vector3(0f, 2f, 0f), new Vector3(6f, 4f, 6f));
            Build.Add<PlayerCloseToTarget>(target);
        }
        return targets;
    }

    static void BuildZones(GameObject targets)
    {
        var zones = Build.Go("Zones");
        Zone<DirtTrigger>("Mud", zones, new Vector3(0f, 0f, 15f), new Vector3(12f, 4f, 10f));
        Zone<SnowTrigger>("Snow", zones, new Vector3(0f, 0f, 50f), new Vector3(12f, 4f, 10f));
        Zone<SwampPosition>("Swamp", zones, new Vector3(-30f, 0f, 60f), new Vector3(12f, 4f, 12f));
        Zone<GameOver>("Water", zones, new Vector3(40f, 0f, 60f), new Vector3(20f, 4f, 20f));
        Zone<LoseTrigger>("River", zones, new Vector3(40f, 0f, 100f), new Vector3(20f, 4f, 20f));
        var checkpoint = Zone<Checkpoint>("Checkpoint", zones, new Vector3(0f, 0f, 60f), new Vector3(12f, 4f, 2f));
        Build.Set(checkpoint, "newTarget", targets.transform.Find("Target2"));
    }

    static T Zone<T>(string name, GameObject parent, Vector3 position, Vector3 size) where T : Component
    {
        var zone = Place(name, parent, position);
        Trigger(zone, Vector3.zero, size);
        return Build.Add<T>(zone);
    }

    /// <summary>
    /// Spawn points found by the digits in their names; "Set tO point" moves the first target there.
    /// </summary>
    static void BuildMissionPoints(GameObject targets)
    {
        var go = Build.Go("MissionPoints");
        var points = Build.Add<MissionaPoints>(go);
        for (var i = 1; i <= 3; i++)
        {
            Place("Point" + i, go, new Vector3(0f, 0f, 40f * (i - 1)));
        }
        points.GO = targets.transform.Find("Target1").gameObject;
    }

    /// <summary>
    /// The follow camera at the car's own height (height 0 above the car's centre): it looks along
    /// the car, so the screen's centre points straight ahead of the car.
    /// </summary>
    static void BuildCamera()
    {
        var go = Place("Camera", null, new Vector3(0f, 1f, -8f));
        go.tag = "MainCamera";
        Build.Add<Camera>(go);
        Build.Set(Build.Add<RCCCarCamera>(go), "height", 0f);
        Build.Add<RCCCamManager>(go);
    }

    /// <summary>
    /// Route P0-P1-P2-P3 north from the origin, and an off-route point linked to P1 and P2.
    /// Links go both ways. The points stand 1 unit up, at a car's middle ("Teleport To Finish"
    /// puts the car at the last point as it is).
    /// </summary>
    static NavigationController BuildNavigation(out List<NavPoint> route)
    {
        var go = Build.Go("Nav");
        var nav = Build.Add<NavigationController>(go);
        Build.Set(nav, "arrowPrefab", EngineHost.Prefab(CarPrefabs.ArrowPath));
        route = new List<NavPoint>();
        for (var i = 0; i < 4; i++)
        {
            route.Add(NewNavPoint("P" + i, go, new Vector3(0f, 1f, 40f * i)));
        }
        for (var i = 1; i < route.Count; i++)
        {
            Link(route[i - 1], route[i]);
        }
        var side = NewNavPoint("Side", go, new Vector3(25f, 1f, 60f));
        Link(side, route[1]);
        Link(side, route[2]);
        return nav;
    }

    static NavPoint NewNavPoint(string name, GameObject parent, Vector3 position)
    {
        var go = Place(name, parent, position);
        var sphere = Build.Add<SphereCollider>(go);
        sphere.isTrigger = true;
        sphere.radius = 4f;
        var point = Build.Add<NavPoint>(go);
        point.navLinks = new List<NavPoint>();
        return point;
    }

    static void Link(NavPoint a, NavPoint b)
    {
        a.navLinks.Add(b);
        b.navLinks.Add(a);
    }

    static GameObject BuildAudio()
    {
        var go = Build.Go("Audio");
        var sounds = new List<AudioSource>();
        foreach (var name in new[] { "win", "fail", "hydraulic" })
        {
            sounds.Add(Build.Add<AudioSource>(Build.Go(name, go)));
        }
        Build.Set(Build.Add<AudioManager>(go), "_sounds", sounds);
        Build.Add<AudioSource>(Build.Go("Mud", go)).loop = true;
        Build.Add<AudioSource>(Build.Go("Splash", go));
        return go;
    }

    /// <summary>
    /// The mission dialog: PopupPanel and TextManager on one object, so showing and closing it
    /// stops and starts the car's engine.
    /// </summary>
    static TextManager BuildDialog(GameObject canvas)
    {
        var go = Build.Go("Dialog", canvas, false);
        var panel = Build.Add<PopupPanel>(go);
        panel.MissionText = Build.Text("Text", go);
        panel.QuestGiverImage = Build.Image("Giver", go);
        panel.CloseButton = Build.Button("Close", go, "OK");
        var textManager = Build.Add<TextManager>(go);
        Build.Set(textManager, "textObject", panel);
        return textManager;
    }

    static GameObject BuildPause(GameObject canvas, System.Func<GameManager> gm)
    {
        var go = Build.Go("Pause", canvas, false);
        Build.Text("Mission", go);
        Build.Button("Resume", go, "Resume", () =>
        {
            go.SetActive(false);
            gm().Play();
        });
        // Steering choice counts from 1: arrows, accelerometer, steering wheel.
        Build.Button("Arrows", go, "Arrows", () => gm().SetSteeringType(1));
        Build.Button("Tilt", go, "Tilt", () => gm().SetSteeringType(2));
        Build.Button("Wheel", go, "Wheel", () => gm().SetSteeringType(3));
        Build.Button("Menu", go, "Menu", () => gm().Menu());
        return go;
    }

    static WinScreen BuildWin(GameObject canvas, System.Func<GameManager> gm)
    {
        var go = Build.Go("Win", canvas, false);
        var win = Build.Add<WinScreen>(go);
        win.money = Build.Text("Money", go, "0");
        win.doubleReward = Build.Add<DoubleReward>(Build.Go("Double", go));
        var next = Build.Button("Next", go, "Next", () => gm().NextLevel());
        Build.Add<NextLevelButton>(next.gameObject);
        Build.Add<AutoScaleButton>(next.gameObject);
        Build.Button("Menu", go, "Menu", () => gm().Menu());
        return win;
    }

    static LoadingScreen BuildLoading(GameObject canvas)
    {
        var go = Build.Go("Loading", canvas);
        var loading = Build.Add<Loading>(go);
        loading.Back = Build.Go("Back", go, false);
        loading.Progress = Build.Slider("Progress", loading.Back);
        var screen = Build.Add<LoadingScreen>(go);
        screen.progress = loading.Progress;
        return screen;
    }

    /// <summary>
    /// The tutorial for the tutorial mission, shown by TutorController.Init. Section 1 (driving)
    /// starts from the Start button and puts the car at the route's start; its second step comes
    /// from a trigger. Section 2 (tires) starts at the mud; its tire step goes on once the tire
    /// scrollbar is raised. Section 3 (winch) starts before the tree: the car is held until the
    /// winch is attached, the winch button brings the tap step, attaching the reel step, and the
    /// trigger by the tree the last step.
    /// </summary>
    static void BuildTutorial(Button winchButton, Scrollbar tires)
    {
        var tutor = Build.Go("Tutor", null, false);
        var zones = Build.Go("Zones", tutor);
        var begin = TutorTrigger("Begin", zones, 0f, 0, false, true);
        TutorTrigger("Steer", zones, 5f, 1, false, false);
        var mud = TutorTrigger("Mud", zones, 10f, 1, true, false);
        var stuck = TutorTrigger("Stuck", zones, 22f, 2, true, false);
        var winchEnd = Place("WinchEnd", zones, new Vector3(0f, 0f, WinchTreePosition.z - 3f));
        Trigger(winchEnd, new Vector3(0f, 2f, 0f), new Vector3(12f, 4f, 2f));
        Build.Set(Build.Add<TutorWinchEnd>(winchEnd), "indexOfTutorial", 3);

        var start = Build.Button("Start", tutor, "Start tutorial");
        var startSection = Build.Add<NextSectionTutorButton>(start.gameObject);
        startSection.NextStepButton = start;
        startSection.indexOfTutorial = 0;
        startSection.isSpownPosition = true;
        startSection.isStartSection = true;

        var hold = Build.Go("Hold", tutor, false);
        Build.Set(Build.Add<TutorWinch>(hold), "indexOfTutorial", 2);

        var tireStep = Step(tutor, "Tires", "Tutorial.Step3");
        var tutorTires = Build.Add<TutorTires>(tireStep.GameObjectCanvas);
        Build.Set(tutorTires, "isNextStep", true);
        Build.Set(tutorTires, "NextIndextutor", 1);
        Build.Set(tutorTires, "tireScrollbar", tires);
        Build.Set(tutorTires, "NeedVauleScrollBar", 0.8f);

        var winchStep = Step(tutor, "Winch", "Tutorial.Step4", hold);
        var tapStep = Build.Add<NextStepTutorButton>(winchStep.GameObjectCanvas);
        tapStep.NextStepButton = winchButton;
        tapStep.indexOfTutorial = 1;

        var sections = new List<SectionTutor>
        {
            Section("Tutorial.Section1", begin, Step(tutor, "Gas", "Tutorial.Step1"), Step(tutor, "Steer", "Tutorial.Step2")),
            Section("Tutorial.Section2", mud, tireStep, Step(tutor, "Drive", "Tutorial.Step1")),
            Section("Tutorial.Section3", stuck, winchStep, Step(tutor, "Tap", "Tutorial.Step5"), Step(tutor, "Reel", "Tutorial.Step6"),
                Step(tutor, "Out", "Tutorial.Step1")),
        };

        var controller = Build.Add<TutorController>(Build.Go("TutorController"));
        Build.Set(controller, "TutorGameobject", tutor);
        Build.Set(controller, "sectionsTutor", sections);
        // A serialized section is never null in a scene file: an empty one until a section starts.
        Build.Set(controller, "currentSectionTutor", Section(string.Empty, null));
        Build.Set(controller, "layerMaskTerrain", (LayerMask)(1 << GroundLayer));
    }

    static OnTutorialTriggerEnter TutorTrigger(string name, GameObject parent, float z, int index, bool isNewSection, bool isOnlySpown)
    {
        var go = Place(name, parent, new Vector3(0f, 0f, z));
        Trigger(go, new Vector3(0f, 2f, 0f), new Vector3(12f, 4f, 2f));
        var trigger = Build.Add<OnTutorialTriggerEnter>(go);
        Build.Set(trigger, "indexOfTutorial", index);
        Build.Set(trigger, "isNewSection", isNewSection);
        Build.Set(trigger, "isOnlySpown", isOnlySpown);
        return trigger;
    }

    static SectionTutor Section(string nameKey, OnTutorialTriggerEnter positionStart, params StepTutor[] steps)
    {
        return new SectionTutor
        {
            NameSection = nameKey,
            PositionStart = positionStart,
            StepsTutor = new List<StepTutor>(steps),
            SectionGameObjects = new GameObject[0],
        };
    }

    /// <summary>
    /// A hint panel (hidden until its step shows) with its text and close button.
    /// </summary>
    static StepTutor Step(GameObject tutor, string name, string descriptionKey, params GameObject[] stepObjects)
    {
        var panel = Build.Go(name, tutor, false);
        return new StepTutor
        {
            Name = name,
            Description = descriptionKey,
            StepText = Build.Text("Text", panel),
            GameObjectCanvas = panel,
            GameObjectsStep = stepObjects,
            CloseButton = Build.Button("Close", panel, "OK"),
        };
    }
}
