/*
 * Loads scenes through a singleton. Instance returns the cached object, or else one found in the
 * scene, or else a new empty GameObject with this component added. In that last case Back and
 * Progress are null, which is why both are checked. LoadLevel shows the backdrop and runs the load
 * as a coroutine on the instance, copying the load progress into the slider each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    public GameObject Back;
    public Slider Progress;

    static Loading instance = null;

    public static void LoadLevel(string LevelName)
    {
        if (Instance.Back != null)
        {
            Instance.Back.SetActive(true);
        }
        Instance.StartCoroutine(Instance.cr_LoadLevel(LevelName));
    }

    IEnumerator cr_LoadLevel(string LevelName)
    {
        // Waiting for the end of the frame lets the backdrop be drawn before the load begins.
        yield return new WaitForEndOfFrame();
        AsyncOperation ao =  SceneManager.LoadSceneAsync(LevelName);
        while (!ao.isDone)
        {
            if (Progress != null)
            {
                // AsyncOperation.progress runs from 0 to 1, so the slider's range should match it.
                Progress.value = ao.progress;
            }
            yield return null;
        }

        yield return null;
        ao.allowSceneActivation = true;
    }

    public static Loading Instance
    {
        get
        {
            if (instance != null) return instance;
            instance = FindObjectOfType<Loading>();
            if (instance != null) return instance;
            GameObject singletonObject = new GameObject();
            instance = singletonObject.AddComponent<Loading>();
            return instance;
        }
    }
}
