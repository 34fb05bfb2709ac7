/*
 * Runs the garage screen. Start creates one CarMenuButton for each car in PlayerData and keeps
 * them so that UpdateInformation can re-initialise them in place. The start button first checks
 * the current car's damage and then loads the mission's scene. That scene loads through Loading
 * for a normal map, or from a bundle for a DLC map. Messages appear on a panel that hides itself
 * after three seconds, and the money text refreshes when the screen is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GM.Localization;
using UnityEngine;
using UnityEngine.UI;

public class GarageMenu : MonoBehaviour
{
    [SerializeField] private Button StartGameButton;
    public Text MoneyText;
    public Transform GarageCarsTransform;
    public CarMenuButton CarMenuButtonPrefab;
    public GameObject GarageCamera;
    public GameObject MainCamera;
    public GameObject LoadingBack;
    public Text CurCarText;
    [SerializeField] private GameObject _conditionInfoCar;
    public Transform CarSpownTransform;


    private List<CarMenuButton> CarMenuButtonList = new List<CarMenuButton>();

    private void Start()
    {
        LoadDataCar();
        StartGameButton.onClick.RemoveAllListeners();
        StartGameButton.onClick.AddListener(ClickButtonStartGame);
    }

    private void LoadDataCar()
    {
        foreach (var carInfo in PlayerData.CarInformation.CarInformationList)
        {
            var carMenuButton = Instantiate(CarMenuButtonPrefab);

            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to one.
            carMenuButton.GetComponent<Transform>().SetParent(GarageCarsTransform);
            carMenuButton.transform.localScale = Vector3.one;

            carMenuButton.Init(
                this,
                carInfo.CarType,
                MonoSingleton<LocalizationService>.Instance.GetTextByKey(carInfo.NameCar),
                carInfo.IsUseCar,
                carInfo.IsBougth,
                carInfo.CostCar,
                carInfo.SpriteCar);

            CarMenuButtonList.Add(carMenuButton);
        }
    }

    private void OnEnable()
    {
        UpdateMoney();
    }

    public void UpdateMoney()
    {
        MoneyText.text = PlayerData.Instance.Gold.ToString();
    }

    public void ClickButtonStartGame()
    {
        // The game starts only when the value from FindMaxDamagePart is below 100 minus the
        // minimum condition. With a minimum condition of 20, a value of 79.9 starts the game, and
        // 80 shows the wrecked message.
        if (PlayerData.CarInformation.FindMaxDamagePart(PlayerData.CarInformation.CurrentCar.CarType) <
            100f - PlayerData.SettingDamage.MinimumСonditionPart)
        {
            LoadGameLevel();
        }
        else
        {
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("Message.CarWracked"));
        }
    }

    private void LoadGameLevel()
    {
        MenuController.Instance.SoundManager.startSound.Play();
        // PlayerData.MissionLevel selects the mission, and its location selects the map. First
        // throws if either one is missing.
        var scenesLocationName = PlayerData.MissionsConfig.MissionsList
            .First(mission => mission.Id == PlayerData.MissionLevel).NameLocation;

        var scenesName = PlayerData.MapsConfig.MapsList
            .First(map => map.Location == scenesLocationName).NameScene;

        // This repeats the lookup on the same list, so it returns the same first matching map as
        // the line above.
        if (!PlayerData.MapsConfig.MapsList.First(map => map.Location == scenesLocationName).IsDlcMap)
        {
            Loading.LoadLevel(scenesName);
        }
        else
        {
            LoadingBack.SetActive(true);
            Debug.Log("Name of Scene: " + scenesName);
            var bundleName = PlayerData.MapsConfig.MapsList.First(map => map.Location == scenesLocationName).BandleName;
            // For a DLC map, the loading backdrop is shown and the scene is requested from the
            // map's bundle by name.
            Singleton<DLCSystem.DLCManager>.Instance
                .LoadSceneFromDLC(bundleName, scenesName, null, null);
        }
    }

    public void OpenCar()
    {
        GarageCamera.SetActive(true);
        MainCamera.SetActive(false);
    }

    public void ShowMessage(string message)
    {
        StartCoroutine(Cr_TimeShowMessage(message));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the delay stretches or stops with Time.timeScale. When
    /// messages overlap, each coroutine hides the shared panel three seconds after it started.
    /// </summary>
    private IEnumerator Cr_TimeShowMessage(string message)
    {
        _conditionInfoCar.SetActive(true);

        _conditionInfoCar.GetComponentInChildren<Text>().text = message;

        yield return new WaitForSeconds(3);

        _conditionInfoCar.SetActive(false);
    }

    public void ClickButtonCheat()
    {
        // Only the gold value changes; the money text updates on the next call to UpdateMoney.
        PlayerData.Instance.Gold += 10000;
    }

    public void UpdateInformation()
    {
        foreach (var CarButton in CarMenuButtonList)
        {
            // Buttons are matched to cars by CarType, and First throws if a button's type is not
            // in the list.
            var carInfo = PlayerData.CarInformation.CarInformationList.First(car => car.CarType == CarButton.CarType);

            CarButton.Init(
                this,
                carInfo.CarType,
                MonoSingleton<LocalizationService>.Instance.GetTextByKey(carInfo.NameCar),
                carInfo.IsUseCar,
                carInfo.IsBougth,
                carInfo.CostCar,
                carInfo.SpriteCar);
        }
    }
}
