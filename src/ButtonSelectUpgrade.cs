/*
 * Wires a button so that a click asks the nearest UpgradeCarMenu above it to show the upgrade type
 * set in the inspector. The menu is found in Awake, before Start adds the listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSelectUpgrade : MonoBehaviour
{
    private UpgradeCarMenu _upgradeCarMenu;
    [SerializeField] private TypeUpgradeEnum _typeUpgrade;
    [SerializeField] private Button _selectUpgradeButton;

    private void Awake()
    {
        _upgradeCarMenu = GetComponentInParent<UpgradeCarMenu>();
    }

    private void Start()
    {
        _selectUpgradeButton.onClick.RemoveAllListeners();
        _selectUpgradeButton.onClick.AddListener(SelectUpgrade);
    }

    private void SelectUpgrade()
    {
        _upgradeCarMenu.ShowSelectUpgrade(_typeUpgrade);
    }
}
