using UnityEngine;

/// <summary>
/// Base for components that live once: Instance finds the live object in the scene or creates a
/// new GameObject carrying T.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance = null;

    public static T Instance
    {
        get
        {
            Activate();
            return _instance;
        }
    }

    /// <summary>
    /// True while an instance is live; a destroyed one counts as gone.
    /// </summary>
    public static bool IsAwake
    {
        get
        {
            return _instance != null;
        }
    }

    /// <summary>
    /// Makes sure the instance exists: the one in the scene if there is one, otherwise a new object
    /// named after T.
    /// </summary>
    public static void Activate()
    {
        if (_instance != null)
        {
            return;
        }

        _instance = FindObjectOfType<T>();
        if (_instance == null)
        {
            _instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
