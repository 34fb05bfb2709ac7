/*
 * Drives one upgrade-part card that shows a part's name, description, cost and image, and switches
 * between a Buy button and a Use button. GetValueUpgrade fills the card and then calls
 * UpdateInformation, which rereads the bought and current flags from PlayerData. Those flags are
 * looked up for the current car and for the upgrade type held by MenuController. Buying marks the
 * part as bought, takes the gold and then uses the part. Using makes this the only current part of
 * its type, refreshes the parent menu and saves.
 */
using System.Linq;
using GM.Localization;
using UnityEngine;
using UnityEngine.UI;

public class ButtonUpgradePart : MonoBehaviour
{
    [SerializeField] private Sprite[] _spritesFonPanel;
    [SerializeField] private Image _imageFonPanel;
    [SerializeField] private Image _imagePart;
    [SerializeField] private Button _usePart;
    [SerializeField] private Button _buyPart;
    [SerializeField] private GameObject _infoPart;
    [SerializeField] private Text _namePartText;
    [SerializeField] private Text _costPartText;
    [SerializeField] private Text _discriptionPartText;

    [Header("Text GameObject")]
    [SerializeField] private Text _costCarText;
    [SerializeField] private Text _UseCarText;

    [Header("Text")]
    [SerializeField] private string UseText;
    [SerializeField] private string UsedText;

    [SerializeField] private UpgradePartMenu upgradePartMenu;
    [SerializeField] private bool _isBuy;
    [SerializeField] private bool _isCurrent;
    [SerializeField] private int _cost;
    [SerializeField] private NameUpgradeEnum _nameUpgrade;

    public NameUpgradeEnum NameUpgrade
    {
        get { return _nameUpgrade; }
        set { _nameUpgrade = value; }
    }

    public void Start()
    {
        // Overwrites whatever was assigned in the inspector with the nearest UpgradePartMenu above
        // this card.
        upgradePartMenu = GetComponentInParent<UpgradePartMenu>();
        _buyPart.onClick.RemoveAllListeners();
        _buyPart.onClick.AddListener(BuyUpgrade);
        _usePart.onClick.RemoveAllListeners();
        _usePart.onClick.AddListener(UseUpgrade);
        _costPartText.text = _cost.ToString();
        _UseCarText.text =
            _isCurrent ? MonoSingleton<LocalizationService>.Instance.GetTextByKey(UsedText) :
                MonoSingleton<LocalizationService>.Instance.GetTextByKey(UseText);
        RandomImage();
    }

    private void BuyUpgrade()
    {
        // The check allows an exact match: with 300 gold and a cost of 300, the purchase goes
        // through and leaves 0.
        if (PlayerData.Instance.Gold >= _cost)
        {
            var currentCarType = PlayerData.CarInformation.CurrentCar.CarType;
            // First throws if the current car has no entry, or if that car has no upgrade group of
            // the selected type. Every part with a matching name is marked as bought.
            foreach (var upgradePart in PlayerData.CarInformation.CarInformationList
                         .First(carinfo => carinfo.CarType == currentCarType).InformationCarUpgrades
                         .First(upgrades => upgrades.TypeUpgrade == MenuController.Instance.TypeUpgrade).UpgradeParts)
            {
                if (upgradePart.NameUpgrade == NameUpgrade)
                {
                    upgradePart.IsBought = true;
                }
            }

            _isBuy = true;
            IsBuyPart(_isBuy);
            // Gold is taken before UseUpgrade runs, because UseUpgrade is the step that calls
            // Save.
            PlayerData.Instance.Gold -= _cost;
            UseUpgrade();
            upgradePartMenu.UpdateMoney();
            Singleton<MenuSoundManager>.Instance.PlayBuy();
        }
        else
        {
            upgradePartMenu.ShowMessage("You do not have enough money");
            Singleton<MenuSoundManager>.Instance.PlayTap();
        }
        
    }

    private void UseUpgrade()
    {
        var currentCarType = PlayerData.CarInformation.CurrentCar.CarType;
        foreach (var upgrade in PlayerData.CarInformation.CarInformationList
                     .First(carinfo => carinfo.CarType == currentCarType).InformationCarUpgrades
                     .First(upgrades => upgrades.TypeUpgrade == MenuController.Instance.TypeUpgrade).UpgradeParts)
        {
            // Every part in the group is assigned here, so only parts with this name stay current
            // and every other part is cleared.
            upgrade.IsCurrent = (upgrade.NameUpgrade == NameUpgrade);
        }

        upgradePartMenu.UpdateInformation();
        Singleton<MenuSoundManager>.Instance.PlayUpgrade();
        PlayerData.Instance.Save();
    }

    private void RandomImage()
    {
        // The int overload of Random.Range excludes its maximum, so the index falls between 0 and
        // Length - 1. The array needs at least one sprite.
        var randomSprite = Random.Range(0, _spritesFonPanel.Length);
        _imageFonPanel.sprite = _spritesFonPanel[randomSprite];
    }

    public void GetValueUpgrade
    (NameUpgradeEnum nameUpgrade, string name, string description,
        bool isBuy, bool isCurrent,
        int cost, Sprite sprite)
    {
        // The isBuy and isCurrent arguments are stored, but UpdateInformation replaces them
        // straight away with the values from PlayerData.
        NameUpgrade = nameUpgrade;
        _namePartText.text = name;
        _discriptionPartText.text = description;
        _isBuy = isBuy;
        _isCurrent = isCurrent;
        _cost = cost;
        _imagePart.sprite = sprite;
        UpdateInformation();
    }

    private void OnEnable()
    {
        // Re-applies the Buy/Use visibility from the cached flag each time the card is shown.
        IsBuyPart(_isBuy);
    }

    /// <summary>
    /// Shows exactly one of the two buttons: Use once the part is bought, and Buy otherwise.
    /// </summary>
    private void IsBuyPart(bool isActive)
    {
        _buyPart.gameObject.SetActive(!isActive);
        _usePart.gameObject.SetActive(isActive);
    }

    public void UpdateInformation()
    {
        var currentCarType = PlayerData.CarInformation.CurrentCar.CarType;
        // Find returns null when no part has this name, and the next line then throws. The name
        // must therefore exist in the group.
        var upgradePart = PlayerData.CarInformation.CarInformationList
            .First(carinfo => carinfo.CarType == currentCarType).InformationCarUpgrades
            .First(upgrades => upgrades.TypeUpgrade == MenuController.Instance.TypeUpgrade).UpgradeParts
            .Find(part => part.NameUpgrade == NameUpgrade);

        _isCurrent = upgradePart.IsCurrent;
        _isBuy = upgradePart.IsBought;
        IsBuyPart(_isBuy);
        _UseCarText.text =
            _isCurrent ? MonoSingleton<LocalizationService>.Instance.GetTextByKey(UsedText) :
                MonoSingleton<LocalizationService>.Instance.GetTextByKey(UseText);
        // The current part shows the UsedText label, and its Use button cannot be pressed.
        _usePart.interactable = !_isCurrent;
    }
}
