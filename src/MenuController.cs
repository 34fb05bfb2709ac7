/*
 * Spawns and removes the player's car in the garage scene and shows the cross-promo banner once.
 * CreateCar places the current car's prefab at the garage spawn point, keeps it in CarGameObject
 * for DeleteCar, points the garage camera at it, turns on its headlights and switches off its dirt
 * particles.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    [HideInInspector] public TypeUpgradeEnum TypeUpgrade;
    [HideInInspector] public GameObject CarGameObject;

    [Header("Menu Panel")] public GarageMenu GarageMenu;

    public UpgradeController UpgradeController;
    public CameraGarageManager CameraGarage;
    public Camera MainCamera;
    public CrossPromoBanner CrossPromo;
    public MenuSoundManager SoundManager;

    private static MenuController _instance = null;

    /// <summary>
    /// Finds the controller in the scene on first access and caches it; it stays null if the scene
    /// has none.
    /// </summary>
    public static MenuController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuController>();
            }

            return _instance;
        }
    }


    public void DeleteCar()
    {
        if (CarGameObject != null)
            Destroy(CarGameObject);
    }

    /// <summary>
    /// CarGameObject is overwritten here, so call DeleteCar first or the previous car stays in the
    /// scene with no reference.
    /// </summary>
    public void CreateCar()
    {
        var createdCar = Instantiate(PlayerData.CarInformation.CurrentCar.PrefabCar, GarageMenu.CarSpownTransform.position,
            GarageMenu.CarSpownTransform.rotation);
        // Parenting the car to the spawn point makes it follow any movement of that transform.
        createdCar.gameObject.transform.SetParent(GarageMenu.CarSpownTransform);
        CarGameObject = createdCar.gameObject;
        CameraGarage.GetCameraPosition(CarGameObject);

        createdCar.GetComponent<RCC_CarControllerV3>().lowBeamHeadLightsOn = true;
        createdCar.GetComponent<RCC_CarControllerV3>().highBeamHeadLightsOn = true;

        createdCar.GetComponent<OffroadCarController>().OffParticleDirt();
    }

    public void OpenGarage()
    {
        GarageMenu.gameObject.SetActive(true);
    }

    private void Start()
    {
        if (PlayerData.CrossPromoShowed == true)
        {
            return;
        }

        // The flag is set before Show, so the banner is skipped on every later Start while the
        // flag stays true.
        PlayerData.CrossPromoShowed = true;
        CrossPromo.Show();
    }
}
