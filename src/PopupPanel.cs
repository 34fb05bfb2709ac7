/*
 * References to the mission popup's text, quest-giver image and close button.
 */
using UnityEngine.UI;

public class PopupPanel : UnityEngine.MonoBehaviour
{
    public Text MissionText;
    public Image QuestGiverImage;
    public Button CloseButton;
}
