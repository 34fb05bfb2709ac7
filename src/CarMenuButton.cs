/*
 * Drives one car's entry in the garage shop list, showing buy, use and garage buttons and a damage
 * icon depending on whether the car is owned, selected or damaged. The menu calls Init with the
 * car's data. Start wires up the buttons, and the view refreshes on enable and after each change.
 * Buying deducts gold, marks the car as bought in the shared player data, selects it and saves.
 * Selecting flags only entries of this car type as in use, clears the rest and asks the menu to
 * refresh. The garage button hides the menu and opens the upgrade screen with the car built.
 */
using GM.Localization;
using UnityEngine;
using UnityEngine.UI;

public class CarMenuButton : MonoBehaviour
{

    [SerializeField]
    private GarageMenu _garageMenu;

    [SerializeField]
    private CarTypeEnum _carType;
    [SerializeField]
    private bool _isUseCar;
    [SerializeField]
    private bool _isBoughtCar;
    [SerializeField]
    private int _costCar;
     [Header("Button")]
    [SerializeField]
    private Button _buyButton, _useButton, _useSecondButton, _garageButton;
    [Header("Text")]
    [SerializeField]
    private string UseText;
    [SerializeField]
    private string UsedText;
    [Header("Text GameObject")]
    [SerializeField]
    private Text _costCarText;
    [SerializeField]
    private Text _UseCarText;
     [SerializeField]
    private Text _nameCarText;
    [Header("Image")]
    [SerializeField]
    private Image _carImage, _crashImage;
    [Header("Color Crash")]
    [SerializeField]
    private Color _bigDamageColor, _normalDamageColor;

    private CameraGarageManager _garageCamera;

    public CarTypeEnum CarType { get => _carType; set => _carType = value; }

    /// <summary>
    /// Устанавливаем значения
    /// </summary>
    /// <param name="carType"></param>
    /// <param name="isUseCar"></param>
    /// <param name="costCar"></param>
    public void Init(GarageMenu garageMenu,CarTypeEnum carType, string nameCar, bool isUseCar, bool isBoughtCar, int costCar, Sprite carSprite)
    {
        this._garageMenu = garageMenu;
        CarType = carType;
        _isUseCar = isUseCar;
        _isBoughtCar = isBoughtCar;
        _costCar = costCar;
        _carImage.sprite = carSprite;
        _costCarText.text = _costCar.ToString();
        _nameCarText.text = nameCar;
        UpdateInformation();

    }
    /// <summary>
    /// Обновляем информацию 
    /// </summary>
    public void UpdateInformation()
    {
        // Not bought shows only the buy button. Bought but not selected shows an enabled use
        // button. Bought and selected disables use, shows the "used" label and reveals the garage
        // button.
        _buyButton.gameObject.SetActive(!_isBoughtCar);
        _useButton.gameObject.SetActive(_isBoughtCar);
        _useButton.interactable = !_isUseCar;
        // The second use button is enabled only for cars that are owned and not yet selected.
        _useSecondButton.interactable = _isBoughtCar && !_isUseCar;
        _UseCarText.text = _isUseCar ? 
            LocalizationService.Instance.GetTextByKey(UsedText) : LocalizationService.Instance.GetTextByKey(UseText);
        _garageButton.gameObject.SetActive(_isBoughtCar && _isUseCar);

        CrashIconCarView();
    }
    /// <summary>
    /// Погнута ли машина
    /// </summary>
    private void CrashIconCarView()
    {
        // The icon appears for any damage above 0. It turns the big-damage colour when the worst
        // part exceeds 100 minus the minimum part condition; for example, a minimum of 30 gives a
        // threshold of 70.
        if (PlayerData.CarInformation.ConditionDamageCar(_carType) > 0f)
        {
            _crashImage.gameObject.SetActive(true);
            _crashImage.color = _normalDamageColor;

            if (PlayerData.CarInformation.FindMaxDamagePart(_carType) >
                100f - PlayerData.SettingDamage.MinimumСonditionPart)
            { 
                _crashImage.color = _bigDamageColor;
            }
        }
        else
        {
            _crashImage.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
      
        _garageMenu.GetComponentInParent<GarageMenu>();
     

        // Runtime listeners are cleared before each handler is added, so a handler is not
        // registered twice.
        _buyButton.onClick.RemoveAllListeners();
        _buyButton.onClick.AddListener(BuyCar);
        _useButton.onClick.RemoveAllListeners();
        _useButton.onClick.AddListener(UseCar);
        _useSecondButton.onClick.RemoveAllListeners();
        _useSecondButton.onClick.AddListener(UseCar);
        _garageButton.onClick.RemoveAllListeners();
        _garageButton.onClick.AddListener(OpenGarage);
        _garageButton.gameObject.SetActive(_isBoughtCar && _isUseCar);
        _crashImage.gameObject.SetActive(PlayerData.CarInformation.ConditionDamageCar(_carType) > 0f);
        
    }
    /// <summary>
    /// Отображаем машину в Garage
    /// </summary>
    private void OpenGarage()
    {
        // Order matters: the menu prepares the chosen car and resets the spin discount, then the
        // menu is hidden, the upgrade screen is shown and the car is created.
        _garageMenu.OpenCar();
        VALRABEX.Plugins.Rewards.RewardSpinUIHandler.Instance.ResetDiscount();
        _garageMenu.gameObject.SetActive(false);
        MenuController.Instance.UpgradeController.gameObject.SetActive(true);
        MenuController.Instance.CreateCar();
        Singleton<MenuSoundManager>.Instance.PlayTap();
    }
    /// <summary>
    /// Используем машину
    /// </summary>
    private void UseCar()
    {
        // Selection is exclusive by type: the matching entry becomes true and every other entry
        // false. Nothing is saved here; BuyCar saves after calling this.
        foreach (var item in PlayerData.CarInformation.CarInformationList)
        {
            item.IsUseCar = item.CarType == CarType;
        }
        Singleton<MenuSoundManager>.Instance.PlayTap();
        // Refreshes the whole menu so other buttons drop their "used" state.
        _garageMenu.UpdateInformation();
    }

    private void OnEnable()
    {
        // Refreshing on enable picks up purchases or damage that changed while the button was
        // hidden.
        UpdateInformation();
    }
    /// <summary>
    /// Покупаем машину
    /// </summary>
    private void BuyCar()
    {
        // Equal gold is enough. For example, 500 gold buys a 500 car and leaves 0.
        if (PlayerData.Instance.Gold >= _costCar)
        {
            foreach (var item in PlayerData.CarInformation.CarInformationList)
            {
                // The OR keeps previously bought cars owned.
                item.IsBougth = item.CarType == CarType || item.IsBougth;
            }
            PlayerData.Instance.Gold -= _costCar;
            _garageMenu.UpdateMoney();
            // A purchase also selects the car. Saving afterwards stores the gold, ownership and
            // selection together.
            UseCar();
            PlayerData.Instance.Save();
            Singleton<MenuSoundManager>.Instance.PlayBuy();
        }
        else
        {
            _garageMenu.ShowMessage(LocalizationService.Instance.GetTextByKey("Message.NoMoney"));
            Singleton<MenuSoundManager>.Instance.PlayTap();
        }
    }
}
