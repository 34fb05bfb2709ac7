/*
 * Makes the object flicker its x and y scale between its starting scale minus 0.03 and plus 0.03
 * for timeSceles seconds. It then sets the scale to one, pauses, and repeats. Start overrides the
 * serialized limits. The started flag keeps OnEnable, which runs before Start on the first enable,
 * from starting a second loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScileObject : MonoBehaviour
{

    [SerializeField] private float minRazbros = 1;
    [SerializeField] private float maxRazbros = 1.03f;
    [SerializeField] private float timeSceles = 1;
    [SerializeField] private float timeFixSceles = 0.5f;
    [SerializeField] private float timePauseScale = 2;
    private bool started;
    // Start is called before the first frame update
    void Start()
    {
        // For a starting x scale of 1, the limits become 0.97 and 1.03.
        minRazbros = transform.localScale.x - 0.03f;
        maxRazbros = transform.localScale.x + 0.03f;
        started = true;
        StartCoroutine(Scale());
    }

    IEnumerator Scale()
    {
        float timer = 0;
        while (timer < timeSceles)
        {
            var scale = transform.localScale;
            scale.x = minRazbros;
            scale.y = minRazbros;
            transform.localScale = scale;
            yield return new WaitForSecondsRealtime(timeFixSceles);
            scale.x = maxRazbros;
            scale.y = maxRazbros;
            transform.localScale = scale;
            yield return new WaitForSecondsRealtime(timeFixSceles);
            // Each pass takes twice timeFixSceles of real time. With 0.5 and a timeSceles of 1,
            // that is a single pass.
            timer += timeFixSceles * 2;
        }

        // The scale is set to Vector3.one rather than back to the starting scale, and z is reset
        // as well.
        transform.localScale = Vector3.one;
        yield return new WaitForSeconds(timePauseScale);
        // Each cycle starts a new coroutine after a pause that uses scaled time.
        StartCoroutine(Scale());
    }

    private void OnEnable()
    {
        // Clears any loop still running, so that re-enabling the component never leaves two loops
        // running at once.
        StopAllCoroutines();
        // Reactivated after Start: the pulse starts again.
        if (started)
        {
            StartCoroutine(Scale());
        }
    }
}
