/*
 * Runs a driving mission scene. On Awake it sets up the mission through TaskController, then
 * spawns the saved car at the first path point and holds it braked for about two seconds. It wires
 * the car to the offroad controller, the camera and the shared GUI, and passes diff-lock and
 * low-gear presses on to that controller. TaskController's MissionCompleted event leads to the win
 * path, and GameOver shows a localized lose screen after a delay; both hide the mission GUI and
 * save the player profile. Time.timeScale is the shared pause state: Pause sets it to 0, and Play
 * and scene loads set it back to 1.
 */
using System;
using System.Collections;
using System.Linq;
using DLCSystem;
using GM.Localization;
using GM.Plugins.DailyReward;
using GM.Vehicle.Offroad;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public TaskController TaskController;

    public NavigationController NavigationController;

    public GameObject LoseScreen;
    public GameObject PauseMenuGameObject;
    public Text LoseText;
    public TextManager TextManager;
    public GameObject PointReset;
    /// <summary>
    /// Layers the spawn raycasts in ResetCar and ChooseCar test for ground; geometry on other
    /// layers is ignored.
    /// </summary>
    [SerializeField] private LayerMask _layerSpawn;

    [Header("GUIs")]
    [Tooltip("Shared between all cars GUI")]
    public GameObject CommonGui;
    [Tooltip("Shared between all cars car GUI")]
    public GameObject CommonCarGui;
    public Text MissionInPauseText;
    public GameObject TimerLabel;
    public Text TimerLabelText;
    /// <summary>
    /// The four low-gear and diff-lock buttons are handed to the offroad controller in ChooseCar.
    /// </summary>
    public GameObject LowOnButton;
    public GameObject LowOffButton;
    public GameObject DiffLockOnButton;
    public GameObject DiffLockOffButton;
    [SerializeField] private Button _btnRestart;

    [Header("Offroad Settings")]
    public Image DirtImage;
    public AudioSource MudAudioSource;
    public AudioSource SplashAudioSource;
    /// <summary>
    /// Set by ChooseCar during Awake; most methods below read it, so they need Awake to have run.
    /// </summary>
    [HideInInspector] public CarView PlayerCar;
    [HideInInspector] public RCC_CarControllerV3 PlayerCarControllerV3;
    [HideInInspector] public bool rain;
    [HideInInspector] public OffroadCarController _carController;
    [HideInInspector] public Transform PlayerTransform;

    public LoadingScreen LoadingScreen;

    /// <summary>
    /// Filled by Instance on first use.
    /// </summary>
    private static GameManager _instance = null;

    public GameManager(Button btnRestart)
    {
        _btnRestart = btnRestart;
    }

    public void ResetCar()
    {
        if (PointReset != null)
        {
            // The car starts 100 units above the reset point, so the downward ray from its floor
            // marker begins above the terrain.
            PlayerCar.gameObject.transform.position = (PointReset.transform.position + Vector3.up * 100);
            PlayerCar.gameObject.transform.eulerAngles = PointReset.transform.eulerAngles;
            PlayerCar.SetFloor();
            if (PlayerCar.FloorTransform != null)
            {
                // Casts down at most 500 units against _layerSpawn only; on a miss the car stays
                // 100 units up.
                if (!Physics.Raycast(new Ray(PlayerCar.FloorTransform.position, Vector3.down), out var hit, 500, _layerSpawn))
                {
                    return;
                }

                // Moving down by the hit distance puts the floor marker on the ground. With the
                // point at y 5, the car raised to 105 and the marker at 104.5, a hit at 99.5
                // leaves the car pivot at 5.5 and the marker at 5.
                var findTheDistanceToTheGround = (Vector3.down * hit.distance);

                PlayerCar.transform.position += findTheDistanceToTheGround;
            }
            else
            {
                // With no floor marker, no ray is cast: the car goes 1 unit above the reset point
                // with the point's rotation.
                PlayerTransform.transform.position = new Vector3(PointReset.transform.position.x, PointReset.transform.position.y + 1, PointReset.transform.position.z);
                PlayerTransform.transform.rotation = (PointReset.transform.rotation);
            }
        }
    }
    // singleton
    public static GameManager Instance
    {
        // Finds the scene's GameManager on first access and caches it; it stays null, and searches
        // again on the next access, while none exists.
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Call Init car controller and choose what type of controller will
    /// </summary>
    void Awake()
    {
        // Init must come first: it runs SetMission, which fills TaskController.CurrentTask, and
        // ChooseCar reads that task's path points.
        TaskController.Init();
        ChooseCar();
    }
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Resets timeScale to 1 whenever a scene load is reported while this object is subscribed.
        Time.timeScale = 1;
    }

    private void Start()
    {
        TaskController.MissionCompleted += ShowWinMenu;

        SceneManager.sceneLoaded += OnSceneLoaded;

        SetSteeringType(PlayerData.SteeringType);
    }

    private void OnDestroy()
    {
        // sceneLoaded is a static event, so without this removal it would keep calling into the
        // destroyed object.
        TaskController.MissionCompleted -= ShowWinMenu;
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Takes current car from savedata and places it at the start of the path
    /// </summary>
    private void ChooseCar()
    {
        // The saved current car is instantiated, its RCC controller is enabled and its engine
        // started, and the offroad controller gets the GUI buttons and the car's engineTorque.
        var currentCarPrefab = PlayerData.CarInformation.CurrentCar.PrefabCar;
        PlayerCar = Instantiate(currentCarPrefab).GetComponent<CarView>();
        PlayerCar.CarGameObject.SetActive(true);
        PlayerCar.CarGameObject.GetComponent<RCC_CarControllerV3>().enabled = true;
        PlayerCarControllerV3 = PlayerCar.GetComponent<RCC_CarControllerV3>();
        _carController = PlayerCar.GetComponent<OffroadCarController>();
        _carController.Init(
            LowOnButton,
            LowOffButton,
            DiffLockOnButton,
            DiffLockOffButton,
            PlayerCar.CarGameObject.GetComponent<RCC_CarControllerV3>().engineTorque);
        PlayerCarControllerV3.StartEngine();
        ParticleSystem[] particles = PlayerCar.CarGameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in particles)
        {
            p.transform.gameObject.SetActive(true);
        }

        PlayerTransform = PlayerCar.transform;
        // Points the scene's car camera at the new car.
        FindObjectOfType<RCCCarCamera>().playerCar = PlayerTransform;

        CommonGui.SetActive(true);
        CommonCarGui.SetActive(true);

        #region find floor and spawn car on puth start

        // Spawning uses the same raise, raycast and lower steps as ResetCar, with the mission's
        // first path point in place of PointReset. An empty path leaves the car where the prefab
        // put it.
        if (TaskController.CurrentTask.pathPoints.Count != 0)
        {
            PlayerCar.gameObject.transform.position = (TaskController.CurrentTask.pathPoints[0].transform.position + Vector3.up * 100);
            PlayerCar.gameObject.transform.eulerAngles = TaskController.CurrentTask.pathPoints[0].transform.eulerAngles;
            PlayerCar.SetFloor();
            if (PlayerCar.FloorTransform != null)
            {
                if (!Physics.Raycast(new Ray(PlayerCar.FloorTransform.position, Vector3.down), out var hit, 500, _layerSpawn))
                {
                    // On a miss the method returns here, so the light, dirt-particle and braking
                    // steps below do not run.
                    return;
                }

                var findTheDistanceToTheGround = (Vector3.down * hit.distance);

                PlayerCar.transform.position += findTheDistanceToTheGround;
            }
            else
            {
                PlayerTransform.transform.position = new Vector3(TaskController.CurrentTask.pathPoints[0].transform.position.x, TaskController.CurrentTask.pathPoints[0].transform.position.y + 1, TaskController.CurrentTask.pathPoints[0].transform.position.z);
                PlayerTransform.transform.rotation = (TaskController.CurrentTask.pathPoints[0].transform.rotation);
            }
        }
        #endregion

        // The car spawns with headlights off, dirt particles stopped and every LightCastom object
        // deactivated.
        PlayerCarControllerV3.lowBeamHeadLightsOn = false;
        PlayerCarControllerV3.highBeamHeadLightsOn = false;
        _carController.OffParticleDirt();
        LightCastom[] lightCastom = PlayerCar.GetComponentsInChildren<LightCastom>();
        foreach (LightCastom l in lightCastom)
        {
            l.gameObject.SetActive(false);
        }
        StartCoroutine(BrakeAfterSpawn());
    }

    /// <summary>
    /// Elapsed time for BrakeAfterSpawn. It is a field and is set back to 0 when the loop ends.
    /// </summary>
    float t = 0;
    IEnumerator BrakeAfterSpawn()
    {
        // Each frame for about 2 seconds of scaled time, the car's velocity is zeroed and a brake
        // input of 10000 is held; at 60 frames per second that is roughly 120 frames. While
        // timeScale is 0, deltaTime is 0 and the loop waits.
        while (t < 2)
        {
            t += Time.deltaTime;
            PlayerCar.CarGameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
            PlayerCar.CarGameObject.GetComponent<RCC_CarControllerV3>().brakeInput = 10000;
            PlayerCar.CarGameObject.GetComponent<RCC_CarControllerV3>().GearBox();
            yield return null;
        }
        t = 0;
        yield return null;
    }

    /// <summary>
    /// Turn on/off auto diff lock
    /// </summary>
    public void DiffLock()
    {
        // DiffLock and LowGear both pass the press on to the offroad controller created in
        // ChooseCar.
        _carController.DiffLock();
    }

    /// <summary>
    /// Turn on/off auto reductor
    /// </summary>
    public void LowGear()
    {
        _carController.LowGear();
    }

    /// <summary>
    /// Check is car in DirtTrigger. If Yes show text about ground control
    /// </summary>
    /// <returns></returns>
    public bool InDirt()
    {
        return _carController.inDirt;
    }

    /// <summary>
    /// Pause game, hide game GUI and save player profile on win
    /// </summary>
    public void ShowWinMenu()
    {
        // Pauses at timeScale 0 and hides the mission and shared GUIs. The win screen itself is
        // shown by TaskController after this returns.
        AudioManager.instance.PlaySound("win");
        Pause();
        foreach (GameObject go in TaskController.GameGui)
        {
            go.SetActive(false);
        }

        CommonGui.SetActive(false);

        PlayerData.Instance.Save();
    }

    #region Loose Management
    /// <summary>
    /// Hides the GUI, switches the camera and saves at once. The lose text, pause and lose screen
    /// are left to ShowGameOver.
    /// </summary>
    public void GameOver(CauseOfDeath causeOfDeath)
    {
        foreach (GameObject go in TaskController.GameGui)
        {
            go.SetActive(false);
        }
        CommonGui.SetActive(false);
        FindObjectOfType<RCCCamManager>().cameraChangeCount = 10;
        FindObjectOfType<RCCCamManager>().ChangeCamera();

        StartCoroutine(ShowGameOver(causeOfDeath));
        PlayerData.Instance.Save();

        if (_btnRestart == null)
        {
            return;
        }

        // Restart stays usable after timer or drowning failures and is disabled only when the car
        // is broken. With no button bound, this step is skipped.
        _btnRestart.interactable = causeOfDeath != CauseOfDeath.brokenCar;
    }

    IEnumerator ShowGameOver(CauseOfDeath causeOfDeath)
    {
        // WaitForSeconds counts scaled time, and the game is not paused yet, so this is 2 seconds
        // of play before the lose screen.
        yield return new WaitForSeconds(2);

        switch (causeOfDeath)
        {
            case CauseOfDeath.timer:
                // Picks a localized message by cause; any other cause leaves the text empty.
                LoseText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("Message.TimeFail");
                break;
            case CauseOfDeath.drowning:
                LoseText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("Message.CarSunk");
                break;
            case CauseOfDeath.brokenCar:
                LoseText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("Message.CarFail");
                break;
            default:
                LoseText.text = string.Empty;
                break;
        }
        Pause();
        Debug.Log("Game Over");
        LoseScreen.SetActive(true);
        AudioManager.instance.PlaySound("fail");
    }
    #endregion

    /// <summary>
    /// Pause game
    /// </summary>
    public void Pause()
    {
        Time.timeScale = 0;
    }

    /// <summary>
    /// Resume game
    /// </summary>
    public void Play(bool isAutoSave = true)
    {
        // isAutoSave defaults to true, so a plain Play() also saves.
        Time.timeScale = 1;
        if (isAutoSave)
        {
            PlayerData.Instance.Save();
        }
    }

    public void Restart()
    {
        // Resumes time before loading so the next scene starts unpaused, then shows an ad and
        // reloads the current mission's map.
        Play();
        PlayerData.Instance.Save();
        ShowADS();
        LoadGameLevel();
    }

    private void LoadGameLevel()
    {
        Debug.Log("PlayerData.missionLevel = " + PlayerData.MissionLevel);
        // Chain of lookups: the mission whose Id is MissionLevel gives a location name, and the
        // first map with that location gives the scene. First throws InvalidOperationException if
        // either is missing.
        var scenesLocationName = PlayerData.MissionsConfig.MissionsList.First(mission => mission.Id == PlayerData.MissionLevel).NameLocation;
        var ScenesName = PlayerData.MapsConfig.MapsList.First(map => map.Location == scenesLocationName).NameScene;

        // DLC maps show the Loading backdrop if one exists and load the scene from the asset
        // bundle named in the map entry. Other maps load by scene name.
        if (!PlayerData.MapsConfig.MapsList.First(map => map.Location == scenesLocationName).IsDlcMap)
        {
            Loading.LoadLevel(ScenesName);
        }
        else
        {
            if (Loading.Instance.Back != null)
            {
                Loading.Instance.Back.SetActive(true);
            }
            Debug.Log("Name of Scene: " + ScenesName);
            var bundleName = PlayerData.MapsConfig.MapsList.First(map => map.Location == scenesLocationName).BandleName;
            DLCManager.Instance.LoadSceneFromDLC(bundleName, ScenesName);
        }
    }

    public void Menu()
    {
        Play();
        PlayerData.Instance.Save();
        Loading.LoadLevel("Menu");
    }

    public void NextLevel()
    {
        // Loads whatever mission MissionLevel now names, so callers move MissionLevel on first, as
        // CompleteMission and SkipLevelButton do.
        Play();
        PlayerData.Instance.Save();
        LoadGameLevel();
    }

    IEnumerator cr_LoadLevel(string scene)
    {
        var ao = SceneManager.LoadSceneAsync(scene);
        while (!ao.isDone)
        {
            LoadingScreen.value = ao.progress;
            yield return null;
        }
        yield return null;
        ao.allowSceneActivation = true;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Play(false);
    }

    [ContextMenu("Delete All Saves")]
    public void DeleteAll()
    {
        // Editor context-menu action that erases every PlayerPrefs key.
        PlayerPrefs.DeleteAll();
        Debug.Log("All Saves Deleted ");
    }

    public void UpdateRotation(Transform target)
    {
        // Turns the player to face target, then copies that rotation to the main camera's
        // RCCCarCamera object.
        PlayerTransform.transform.LookAt(target);
        Camera.main.GetComponent<RCCCarCamera>().transform.rotation = PlayerTransform.transform.rotation;
    }

    public void ShowADS()
    {
        // Shows an ad right away through GMHZ_Show.
        GMHZ_Show.Instance.ShowNow();
    }

    public void ResetCameraView()
    {
        // Re-initializes the car camera on the main camera.
        Camera.main.GetComponent<RCCCarCamera>().Init();
    }

    public void SetSteeringType(int steeringType)
    {
        // The int form is 1-based: 1 maps to the enum's value 0 and 2 to value 1. A value outside
        // the enum reaches the default branch below and throws.
        SetSteeringType((SteeringTypeEnum)(steeringType - 1));
    }

    /// <summary>
    /// Select prefered car moving type. Arrows, Accelerometr, Steering wheel etc.
    /// </summary>
    /// <param name="steeringType">Preffered steering wheel type</param>
    public void SetSteeringType(SteeringTypeEnum steeringType)
    {
        // The choice is stored before it is applied, so the saved type changes even when the
        // switch throws.
        PlayerData.SteeringType = steeringType;
        switch (steeringType)
        {
            case SteeringTypeEnum.Arrows:
                RCC_Settings.instance.useSteeringWheelForSteering = false;
                RCC_Settings.instance.useAccelerometerForSteering = false;
                break;
            case SteeringTypeEnum.Accelerometer:
                RCC_Settings.instance.useAccelerometerForSteering = true;
                RCC_Settings.instance.useSteeringWheelForSteering = false;
                break;
            case SteeringTypeEnum.SteeringWheel:
                RCC_Settings.instance.useAccelerometerForSteering = false;
                RCC_Settings.instance.useSteeringWheelForSteering = true;
                break;
            default:
                throw new ArgumentOutOfRangeException("steeringType", steeringType, null);
        }
    }

    /// <summary>
    /// Debug method that teleport player to finish line
    /// </summary>
    [ContextMenu("Teleport To Finish")]
    public void TeleportToFinish()
    {
        TaskController.Teleport();
    }

    /// <summary>
    /// Show how many second are left to complete mission on timer
    /// </summary>
    /// <param name="time">seconds left</param>
    public void SetTimerLabel(float time)
    {
        // Only minutes and seconds are shown: 125.7 gives 02:05, and 3725 also gives 02:05 because
        // the hour is dropped.
        var ts = TimeSpan.FromSeconds(time);
        TimerLabelText.text = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// Pause game when app go to backdrawn
    /// </summary>
    /// <param name="isFocus"></param>
    private void OnApplicationFocus(bool isFocus)
    {
        // On focus loss, shows the pause menu and pauses. With no pause menu assigned, it returns
        // without pausing.
        if (!isFocus)
        {
            if (PauseMenuGameObject != null)
            {
                PauseMenuGameObject.SetActive(true);
            }
            else
            {
                return;
            }
            Pause();
        }
    }
}
