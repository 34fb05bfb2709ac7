/*
 * Upgrade and repair screen that shows gold, a localized name, the current value and a fill bar
 * for each of the four upgrade types, plus a repair button with its price. OnEnable caches the
 * current car, computes the repair cost from its damage and decides whether the repair button
 * appears, then fills in all the stats. RepairCar spends that cached cost, repairs the cached car,
 * refreshes the screen, has MenuController delete and recreate the car, and saves the player data.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeController : MonoBehaviour
{
    public MenuController menu;
    [SerializeField] private Text moneyText;

    [Header("Information Upgrade Stats")] [SerializeField]
    private Text EngineInformationText;

    [SerializeField] private Text SuspensionInformationText;
    [SerializeField] private Text BusesInformationText;
    [SerializeField] private Text RacksInformationText;

    [Header("Upgrade Name")] [SerializeField]
    private Text EngineNameText;

    [SerializeField] private Text SuspensionNameText;
    [SerializeField] private Text BusesNameText;
    [SerializeField] private Text RacksNameText;

    [Header("Information Color Uprgade Part")]
    [SerializeField]
    private Color _useUpdateColor;

    [SerializeField] private Image _engineStatImage;
    [SerializeField] private Image _suspensionStatImage;
    [SerializeField] private Image _busesStatImage;
    [SerializeField] private Image _racksStatImage;

    [SerializeField] private Button Repair;
    [SerializeField] private Text CostRepair;

    [HideInInspector] public CarInformation PlayerCarInformation;
    public AudioSource upgradeSound;
    private int costRepair;

    public void UpdateMoney()
    {
        moneyText.text = PlayerData.Instance.Gold.ToString();
    }

    private void OnEnable()
    {
        // Caching the car here ties RepairCar to the same car whose cost was shown, even if the
        // current car changes later.
        PlayerCarInformation = PlayerData.CarInformation.CurrentCar;
        // Cost is the car's damage condition times the price per damage unit. A fractional product
        // is rounded by Convert.ToInt32 to the nearest integer, with ties going to the even one;
        // e.g. 2.5 becomes 2 and 3.5 becomes 4.
        costRepair = Convert.ToInt32(PlayerData.CarInformation.ConditionDamageCar(PlayerCarInformation.CarType) *
                                     PlayerData.SettingDamage.CostRepearOneDamage);
        CostRepair.text = CostRepair.text != null ? costRepair.ToString() : null;

        // The button appears only when FindMaxDamagePart returns more than zero, so an undamaged
        // car has no repair option.
        if (PlayerData.CarInformation.FindMaxDamagePart(PlayerCarInformation.CarType) > 0)
        {
            Repair.gameObject.SetActive(true);
        }
        else
        {
            Repair.gameObject.SetActive(false);
        }

        ViewUpgradesValue();
        UpdateMoney();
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
        string name = PlayerData.SettingUpgrades.SettingUpgrades.First(upgrade => upgrade.TypeUpgrade == typeUpgrade)
            .NameUpgrade;

        return GM.Localization.MonoSingleton<GM.Localization.LocalizationService>.Instance.GetTextByKey(name);
    }

    private float ViewCurrentUpgradeInformation(TypeUpgradeEnum typeUpgrade)
    {
        // The current car's IsCurrent part for this type names the entry whose DisplayValueUpgrade
        // is read from the settings for the car's class.
        var currentPart = PlayerData.CarInformation.CurrentCar.InformationCarUpgrades.First(upgrade =>
                upgrade.TypeUpgrade == typeUpgrade).UpgradeParts
            .First(part => part.IsCurrent).NameUpgrade;

        var displayValueUpgrade = PlayerData.SettingUpgrades.SettingUpgrades
            .First(upgrade => upgrade.TypeUpgrade == typeUpgrade).UpgradesCarTypeInformationList.First(classCar =>
                classCar.ClassCar == PlayerData.CarInformation.CurrentCar.CarClass).UpgradeInformationsList.First(
                part => part.NameUpgrade == currentPart).DisplayValueUpgrade;

        return displayValueUpgrade;
    }

    private void ViewUpdateColorState(TypeUpgradeEnum typeUpgrade, Image stateImage)
    {
        var maxValue = PlayerData.SettingUpgrades.SettingUpgrades
            .First(upgrade => upgrade.TypeUpgrade == typeUpgrade).UpgradesCarTypeInformationList.First(
                typeCar =>
                    typeCar.ClassCar == PlayerData.CarInformation.CurrentCar.CarClass).MaxValue;

        stateImage.color = _useUpdateColor;
        // Fill is the current value over the class maximum for this type; e.g. 45 of 90 gives 0.5.
        stateImage.fillAmount = ViewCurrentUpgradeInformation(typeUpgrade) / maxValue;
    }

    public void RepairCar()
    {
        // Nothing happens when gold is short; gold equal to the cost is enough.
        if (costRepair > PlayerData.Instance.Gold)
        {
            return;
        }

        // Order: charge gold, repair, refresh money, hide the button, refresh the stats, delete
        // and recreate the car through MenuController, then save so the charge and the repair are
        // persisted together.
        PlayerData.Instance.Gold -= costRepair;
        PlayerData.CarInformation.RepairCar(PlayerCarInformation.CarType);
        UpdateMoney();
        Repair.gameObject.SetActive(false);
        ViewUpgradesValue();
        MenuController.Instance.DeleteCar();
        MenuController.Instance.CreateCar();
        PlayerData.Instance.Save();
    }
}
