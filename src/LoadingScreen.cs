using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exposes the progress slider's value as a float for loading code.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public Slider progress;

    /// <summary>
    /// Current value of progress bar
    /// </summary>
    public float value
    {
        get
        { return progress.value; }
        set
        { progress.value = value; }
    }
}
