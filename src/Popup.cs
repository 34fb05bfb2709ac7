/*
 * Shows or hides a popup by toggling its first child. Time is paused while the popup is shown and
 * resumed on close, and the GameObject is renamed to show the state and an optional status.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    GameObject _Back;
    private GameObject Back
    {
        get
        {
            if (_Back == null)
            {
                // The first child is the panel that Show and Close toggle, so the object needs at
                // least one child.
                _Back = transform.GetChild(0).gameObject;
            }
            return _Back;
        }
    }

    public bool closeOnAwake;

    [SerializeField]
    private string Name;
    private string Status = string.Empty;

    public void SetStatus(string status)
    {
        Status = status;
    }

    [ContextMenu("Get Name")]
    private void GetName()
    {
        Name = name;
    }

    public void SetName()
    {
        // Name "Shop" with the panel active and status "Open" gives Shop [X] Status:="Open". With
        // no status, the name ends in a space after the marker.
        name = $"{Name} {(Back.activeInHierarchy ? "[X]" : "[ ]")} {(string.IsNullOrEmpty(Status) ? string.Empty : $"Status:=\"{Status}\"")}";
    }


    void Awake()
    {
        // Every popup writes timeScale in Awake, so the last one to wake decides whether the game
        // starts paused.
        if (closeOnAwake)
        {
            Close();
        }
        else
        {
            Show();
        }

        SetName();
    }

    public virtual void Show()
    {
        Back.SetActive(true);
        Time.timeScale = 0;

        SetName();
    }

    public virtual void Close()
    {
        Back.SetActive(false);
        Time.timeScale = 1;

        SetName();
    }

    /// <summary>
    /// Runs in the editor when values change, keeping the object name in step with Name.
    /// </summary>
    private void OnValidate()
    {
        SetName();
    }
}
