/*
 * Shows a mission's description pages one at a time in a popup panel. TaskController calls Init
 * with the mission's texts. Each Close click moves to the next page, and the last page's Close
 * hides the panel. Enabling this component kills the player car's engine, and disabling it
 * restarts the engine.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TextManager : MonoBehaviour
{
    [SerializeField]
    private PopupPanel textObject;
    RCC_CarControllerV3 currentCar;

    List<TextMissionInformation> _missionInformation;

    private void Start()
    {
        // Needs the car that GameManager spawns in its Awake.
        currentCar = GameManager.Instance.PlayerCar.GetComponent<RCC_CarControllerV3>();
        // Start runs while the first page is shown, so the engine stops for it here.
        OnEnable();
    }

    private void OnEnable()
    {
        // currentCar is set in Start, so the first enable runs before it and Start stops the
        // engine instead.
        if (currentCar != null)
        {
            currentCar.KillEngine();
        }
    }

    private void OnDisable()
    {
        if (currentCar != null)
        {
            currentCar.StartEngine();
        }
    }
    public void Init(List<TextMissionInformation> missionInformation)
    {
        // Works on a copy, so removing shown pages does not shrink the list in the mission config.
        _missionInformation = new List<TextMissionInformation>(missionInformation);

        ShowDescription();
    }

    private void ShowDescription()
    {
        // With pages [A, B], A is shown first. A click shows A again, removes it and recurses,
        // which shows B, and B's click hides the panel. An empty list reaches the else branch and
        // throws on index 0.
        if (_missionInformation.Count > 1)
        {
            ShowText(_missionInformation[0].QuestGiverType, GM.Localization.MonoSingleton<GM.Localization.LocalizationService>.Instance.GetTextByKey(_missionInformation[0].Description));
            // Clearing listeners first keeps one handler per page on the shared button.
            textObject.CloseButton.onClick.RemoveAllListeners();
            textObject.CloseButton.onClick.AddListener(() => {
                ShowText(_missionInformation[0].QuestGiverType, GM.Localization.MonoSingleton<GM.Localization.LocalizationService>.Instance.GetTextByKey(_missionInformation[0].Description));
                _missionInformation.RemoveAt(0);
                ShowDescription();
            });
        }
        else
        {
            ShowText(_missionInformation[0].QuestGiverType, GM.Localization.MonoSingleton<GM.Localization.LocalizationService>.Instance.GetTextByKey(_missionInformation[0].Description), true);
            textObject.CloseButton.onClick.RemoveAllListeners();
            textObject.CloseButton.onClick.AddListener(() => textObject.gameObject.SetActive(false));
        }
    }

    public void ShowText(QuestGiverTypeEnum questGiverType, string text, bool isEndText = false)
    {
        // Null or empty text leaves the panel as it was.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        textObject.gameObject.SetActive(true);
        textObject.MissionText.text = text;
        // First throws if no quest-giver entry matches the type.
        textObject.QuestGiverImage.sprite = PlayerData.QuestGivers.QuestGiverInformationsList.First(quest => quest.QuestGiverType == questGiverType).QuestGiverSprite;
    }
}
