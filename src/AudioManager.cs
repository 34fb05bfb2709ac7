using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level sounds by name: each sound is an AudioSource in the list, named by its GameObject
/// ("win", "fail", "hydraulic").
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance = null;

    public static AudioManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioManager>();
            }

            return _instance;
        }
    }

    [SerializeField] private List<AudioSource> _sounds;

    /// <summary>
    /// A sound already playing is left to run, so callers can ask for it every step (the winch
    /// does). An unknown name plays nothing.
    /// </summary>
    public void PlaySound(string soundName)
    {
        var sound = _sounds.Find(source => source.gameObject.name == soundName);
        if (sound == null || sound.isPlaying)
        {
            return;
        }

        sound.Play();
        print("Sound: " + soundName);
    }

    /// <summary>
    /// Stops every sound that is playing.
    /// </summary>
    public void StopSoundClip()
    {
        foreach (var sound in _sounds)
        {
            if (sound.isPlaying)
            {
                sound.Stop();
            }
        }
    }
}
