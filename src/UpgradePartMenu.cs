/*
 * Lists the parts of the upgrade type chosen in MenuController as buttons for the current car, and
 * shows the garage camera while open. OnEnable builds one button per part that exists both in the
 * settings for the car's class and in the car's own upgrade record, sets the gold and the
 * localized title, and swaps cameras. OnDisable destroys the buttons and restores the cameras, so
 * each opening starts from a fresh list. UpdateInformation rewrites the existing buttons from
 * current data, and ShowMessage shows a status panel for three seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePartMenu : MonoBehaviour
{
    [SerializeField] private ButtonUpgradePart _upgradePartButtonPrefab;
    [SerializeField] private Transform _upgradePartButtonParent;
    [SerializeField] private Text _moneyText;
    [SerializeField] private Text _nameText;
    [SerializeField] private GameObject _buyStatsInfo;
    [SerializeField] private Text _buyStatusText;

    [SerializeField] private List<ButtonUpgradePart> _upgradePartButtons = new List<ButtonUpgradePart>();

    private int _maxCountPart;

    public void UpdateMoney()
    {
        if (_moneyText != null)
        {
            _moneyText.text = PlayerData.Instance.Gold.ToString();
        }
    }

    private void OnEnable()
    {
        ShowButtonUpgradePart();
        UpdateMoney();

        _nameText.text = GM.Localization.MonoSingleton<GM.Localization.LocalizationService>.Instance.GetTextByKey(
            PlayerData.SettingUpgrades.SettingUpgrades
                .First(upgrades => upgrades.TypeUpgrade == MenuController.Instance.TypeUpgrade).NameUpgrade);
        // Passing false turns the main camera on and the garage camera off; OnDisable passes true
        // to reverse it.
        ActiveGarageCamera(false);
    }

    private void ActiveGarageCamera(bool isActive)
    {
        MenuController.Instance.MainCamera.gameObject.SetActive(!isActive);
        MenuController.Instance.CameraGarage.gameObject.SetActive(isActive);
    }

    private void CreatePart()
    {
        // The settings for the selected type and the current car's class give every part offered,
        // with its cost, text and image.
        var upgradeParts = PlayerData.SettingUpgrades.SettingUpgrades
            .Find(upgrade => upgrade.TypeUpgrade == MenuController.Instance.TypeUpgrade)
            .UpgradesCarTypeInformationList
            .First(classCar => classCar.ClassCar == PlayerData.CarInformation.CurrentCar.CarClass)
            .UpgradeInformationsList;

        var currentCarInformation =
            PlayerData.CarInformation.FindInformationUpgradeCar(PlayerData.CarInformation.CurrentCar.CarType,
                MenuController.Instance.TypeUpgrade);

        // Keeps only those settings parts that the car also lists by name, in settings order; e.g.
        // settings A,B,C with car parts C,A gives buttons A then C.
        var upgradeCarParts = upgradeParts.Where(information =>
                currentCarInformation.UpgradeParts.FindIndex(part => part.NameUpgrade == information.NameUpgrade) != -1)
            .ToList();

        foreach (var informationUpgrade in upgradeCarParts)
        {
            ButtonUpgradePart part = Instantiate(_upgradePartButtonPrefab);
            // Parenting keeps the world transform, so the local scale is reset to one afterwards
            // to undo the parent's scaling.
            part.GetComponent<Transform>().SetParent(_upgradePartButtonParent);
            _upgradePartButtons.Add(part);
            part.transform.localScale = Vector3.one;

            var informationCarUpgradePart =
                currentCarInformation.UpgradeParts.First(upgradePart => upgradePart.NameUpgrade == informationUpgrade.NameUpgrade);

            // Display data and cost come from the settings, while the bought and current flags
            // come from the car's own part record.
            part.GetValueUpgrade(informationUpgrade.NameUpgrade, informationUpgrade.NameDisplay,
                informationUpgrade.Description, informationCarUpgradePart.IsBought,
                informationCarUpgradePart.IsCurrent, informationUpgrade.Cost, informationUpgrade.ImageUpgrade);

            part.gameObject.SetActive(true);
        }

        // Scrolls the rebuilt list back to its left edge.
        _upgradePartButtonParent.GetComponentInParent<ScrollRect>().horizontalNormalizedPosition = 0;
    }

    public void ShowButtonUpgradePart()
    {
        CreatePart();
    }

    private void OnDisable()
    {
        for (int i = 0; i < _upgradePartButtons.Count; i++)
        {
            // The buttons are destroyed at once rather than at the end of the frame, so a
            // following OnEnable fills an empty parent.
            DestroyImmediate(_upgradePartButtons[i].gameObject);
        }

        _upgradePartButtons.Clear();

        ActiveGarageCamera(true);
    }

    public void ShowMessage(string Message)
    {
        // Each call starts its own coroutine, so with overlapping calls the earliest one to finish
        // hides the panel.
        StartCoroutine(Cr_TimeShowMessage(Message));
    }

    private System.Collections.IEnumerator Cr_TimeShowMessage(string message)
    {
        _buyStatsInfo.SetActive(true);
        if (_buyStatusText != null)
        {
            _buyStatusText.text = message;
        }

        // Waits three seconds of scaled game time before hiding the panel.
        yield return new WaitForSeconds(3);
        _buyStatsInfo.SetActive(false);
    }

    public void UpdateInformation()
    {
        // Updates the buttons in place instead of rebuilding them. Each button is matched by
        // NameUpgrade to its settings entry and car part, which are read again on every pass so
        // that the bought and current flags are up to date. First throws if a button's name is no
        // longer found.
        foreach (var updateButton in _upgradePartButtons)
        {
            var upgradeParts = PlayerData.SettingUpgrades.SettingUpgrades
                .Find(upgrade => upgrade.TypeUpgrade == MenuController.Instance.TypeUpgrade)
                .UpgradesCarTypeInformationList
                .First(classCar => classCar.ClassCar == PlayerData.CarInformation.CurrentCar.CarClass)
                .UpgradeInformationsList;

            var currentCarInformation =
                PlayerData.CarInformation.FindInformationUpgradeCar(PlayerData.CarInformation.CurrentCar.CarType,
                    MenuController.Instance.TypeUpgrade);

            var upgradeCarParts = upgradeParts.Where(information =>
                    currentCarInformation.UpgradeParts.FindIndex(part => part.NameUpgrade == information.NameUpgrade) !=
                    -1)
                .ToList();
                
            var upgradeInformation = upgradeCarParts.First(upgrade => upgrade.NameUpgrade == updateButton.NameUpgrade);
            var informationCarUpgradePart =
                currentCarInformation.UpgradeParts.First(part => part.NameUpgrade == updateButton.NameUpgrade);
            updateButton.GetValueUpgrade(upgradeInformation.NameUpgrade, upgradeInformation.NameDisplay,
                upgradeInformation.Description, informationCarUpgradePart.IsBought, informationCarUpgradePart.IsCurrent,
                upgradeInformation.Cost, upgradeInformation.ImageUpgrade);
        }
    }
}
