using UnityEngine;

/// <summary>
/// Menu sounds: the mission start sound and the tap, buy and upgrade sounds of the garage buttons.
/// </summary>
public class MenuSoundManager : Singleton<MenuSoundManager>
{
    public AudioSource startSound;
    [SerializeField] private AudioSource _tapSound;
    [SerializeField] private AudioSource _buySound;
    [SerializeField] private AudioSource _upgradeSound;

    public void PlayTap()
    {
        _tapSound.Play();
    }

    public void PlayBuy()
    {
        _buySound.Play();
    }

    public void PlayUpgrade()
    {
        _upgradeSound.Play();
    }
}
