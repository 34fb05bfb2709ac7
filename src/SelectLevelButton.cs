/*
 * Shows one mission tile in the level list. StartLevelController fills it through
 * GetInformationLevel, which stores the controller, mission id and reward, sets the texts and then
 * calls UnlockMission. UnlockMission compares the tile's position in the controller's list with
 * FinishedMission, so the tile must already be in that list. A click opens the garage, records the
 * mission id and hides the level list.
 */
using UnityEngine;
using UnityEngine.UI;
using GM.Localization;

public class SelectLevelButton : MonoBehaviour
{
    [SerializeField] private Image _imageLevel;
    [SerializeField] private Text _locationName;
    [SerializeField] private Text _missionName;
    [SerializeField] private Text _missionReward;
    [SerializeField] private Image _lockMissionImage;
    [SerializeField] private Button _startButton;
    [SerializeField] private Image _finishedImage;

    private StartLevelController _startLevelController;
    private int _idMission;
    private float _reward;

    private void Start()
    {
        _startButton.onClick.RemoveAllListeners();
        _startButton.onClick.AddListener(OpenLevel);
    }

    private void OpenLevel()
    {
        MenuController.Instance.OpenGarage();
        // The stored mission id, rather than the tile's position, is what selects the mission
        // later.
        PlayerData.MissionLevel = _idMission;
        _startLevelController.gameObject.SetActive(false);
        Singleton<MenuSoundManager>.Instance.PlayTap();
    }

    public void GetInformationLevel(
        StartLevelController startLevelController,
        Sprite sprite, string locationName,
        string missionName,
        int id,
        float reward)
    {
        _startLevelController = startLevelController;
        _missionName.text = missionName;
        _imageLevel.sprite = sprite;
        _idMission = id;
        _reward = reward;
        _missionReward.text = _reward.ToString();
        _locationName.text = locationName;
        UnlockMission();
    }

    public void UnlockMission()
    {
        // IndexOf returns -1 for a tile that is not in the list, and such a tile counts as
        // finished and playable.
        var currentMission = _startLevelController.SelectLevelButtons.IndexOf(this);
        // With FinishedMission at 2, tiles 0 and 1 show the finished mark and are playable. Tile 2
        // is playable, shows no mark and pulses. Tiles 3 and later are locked.
        _lockMissionImage.gameObject.SetActive(currentMission > PlayerData.MissionsConfig.FinishedMission);
        _startButton.interactable = currentMission <= PlayerData.MissionsConfig.FinishedMission;
        _finishedImage.gameObject.SetActive(currentMission < PlayerData.MissionsConfig.FinishedMission);


        if (currentMission == PlayerData.MissionsConfig.FinishedMission)
        {
            // A ScileObject makes the next mission to play pulse.
            gameObject.AddComponent<ScileObject>();
        }
    }
}
