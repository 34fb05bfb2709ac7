/*
 * Garage screen that shows the player's gold and, for the Engine, Suspension, Buses and Racks
 * upgrades, a localized name, the current part's display value and a fill bar. Every value is read
 * from PlayerData when the menu is enabled, so it is refreshed each time the menu is shown.
 * ShowSelectUpgrade records the chosen upgrade type in MenuController and swaps this menu for the
 * part menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCarMenu : MonoBehaviour
{
    [SerializeField] private Text _moneyText;
    
    [Header("Information Upgrade Stats")]
    [SerializeField] private Text EngineInformationText;
    [SerializeField] private Text SuspensionInformationText;
    [SerializeField] private Text BusesInformationText;
    [SerializeField] private Text RacksInformationText;
    
    [Header("Upgrade Name")]
    [SerializeField] private Text EngineNameText;
    [SerializeField] private Text SuspensionNameText;
    [SerializeField] private Text BusesNameText;
    [SerializeField] private Text RacksNameText;
    
    [SerializeField] private AudioSource _upgradeSound;
    
    [Header("Information Color Uprgade Part")]
    [SerializeField] private Color _useUpdateColor;
    [SerializeField] private Image _engineStatImage;
    [SerializeField] private Image _suspensionStatImage;
    [SerializeField] private Image _busesStatImage;
    [SerializeField] private Image _racksStatImage;
    
    [SerializeField] private UpgradePartMenu _upgradePartMenu;

    private void Start()
    {
        UpdateMoney();
    }
     
    public void UpdateMoney()
    {
        _moneyText.text = PlayerData.Instance.Gold.ToString();
    }

    private void OnEnable()
    {
        // Runs on every activation, so names, values, bars and gold are read again each time the
        // menu is shown.
        ViewUpgradesValue();
        UpdateMoney();
    }

    public void ShowSelectUpgrade(TypeUpgradeEnum type)
    {
        // The type must be stored before the part menu is activated, because that menu's OnEnable
        // reads MenuController.Instance.TypeUpgrade.
        MenuController.Instance.TypeUpgrade = type;
        _upgradePartMenu.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
    
    private void ViewUpgradesValue()
    {
        EngineNameText.text = ViewNameUpgrade(TypeUpgradeEnum.Engine);
        SuspensionNameText.text = ViewNameUpgrade(TypeUpgradeEnum.Suspension);
        BusesNameText.text = ViewNameUpgrade(TypeUpgradeEnum.Buses);
        RacksNameText.text = ViewNameUpgrade(TypeUpgradeEnum.Racks);
        
        EngineInformationText.text = ViewCurrentUpgradeInformation(TypeUpgradeEnum.Engine).ToString();
        SuspensionInformationText.text = ViewCurrentUpgradeInformation(TypeUpgradeEnum.Suspension).ToString();
        BusesInformationText.text = ViewCurrentUpgradeInformation(TypeUpgradeEnum.Buses).ToString();
        RacksInformationText.text = ViewCurrentUpgradeInformation(TypeUpgradeEnum.Racks).ToString();
        
        ViewUpdateColorState(TypeUpgradeEnum.Engine, _engineStatImage);
        ViewUpdateColorState(TypeUpgradeEnum.Suspension, _suspensionStatImage);
        ViewUpdateColorState(TypeUpgradeEnum.Buses, _busesStatImage);
        ViewUpdateColorState(TypeUpgradeEnum.Racks, _racksStatImage);
    }

    private string ViewNameUpgrade(TypeUpgradeEnum typeUpgrade)
    {
        // Takes the first settings entry of this type; First throws if none matches. The stored
        // name is used as a localization key.
        string name = PlayerData.SettingUpgrades.SettingUpgrades.First(upgrade => upgrade.TypeUpgrade == typeUpgrade)
            .NameUpgrade;

        return GM.Localization.MonoSingleton<GM.Localization.LocalizationService>.Instance.GetTextByKey(name);
    }
    
    private float ViewCurrentUpgradeInformation(TypeUpgradeEnum typeUpgrade)
    {
        // Two lookups: the current car's part flagged IsCurrent for this type gives a part name,
        // which is then matched in the settings list for the car's class to read its
        // DisplayValueUpgrade.
        var currentPart = PlayerData.CarInformation.CurrentCar.InformationCarUpgrades.First(upgrade =>
                upgrade.TypeUpgrade == typeUpgrade).UpgradeParts
            .First(part => part.IsCurrent).NameUpgrade;
        
        var displayValueUpgrade = PlayerData.SettingUpgrades.SettingUpgrades
            .First(upgrade => upgrade.TypeUpgrade == typeUpgrade).UpgradesCarTypeInformationList.First(classCar =>
                classCar.ClassCar == PlayerData.CarInformation.CurrentCar.CarClass).UpgradeInformationsList.First(part => part.NameUpgrade == currentPart).DisplayValueUpgrade;

        return displayValueUpgrade;
    }

    private void ViewUpdateColorState(TypeUpgradeEnum typeUpgrade, Image stateImage)
    {
        // The maximum comes from the settings entry for this type and the current car's class, so
        // the bar scale differs per car class.
        var maxValue = PlayerData.SettingUpgrades.SettingUpgrades
            .First(upgrade => upgrade.TypeUpgrade == typeUpgrade).UpgradesCarTypeInformationList.First(
                typeCar =>
                    typeCar.ClassCar == PlayerData.CarInformation.CurrentCar.CarClass).MaxValue;

        stateImage.color = _useUpdateColor;
        // Fill is the current value over that maximum; e.g. 30 of 120 gives 0.25. Image clamps
        // fillAmount to the 0 to 1 range.
        stateImage.fillAmount = ViewCurrentUpgradeInformation(typeUpgrade) / maxValue;
    }
}
