/*
 * Pulses a UI element's uniform scale between minScale and maxScale. Pointer down starts shrinking
 * and pointer up starts growing. ScaleUp and ScaleDown are started by name, so each can stop the
 * other by name when it begins. Each one starts the other on reaching its limit, so the two
 * alternate for as long as the object is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AutoScaleButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    Image selfImage;

    [SerializeField] private float maxScale = 1.0f;
    [SerializeField] private float minScale = 0.9f;
    [SerializeField] private float scaleSpeed = 0.03f;
    [SerializeField] private float scalePeriodRealTime = 0.03f;

    private void Start()
    {
        selfImage = GetComponent<Image>();
    }

    private void OnEnable()
    {
        StartCoroutine("ScaleUp");
    }


    IEnumerator ScaleUp()
    {
        StopCoroutine("ScaleDown");
        // Each pass waits 0.03 s of unscaled time and then adds 0.03. From 0.9 the scale goes
        // 0.93, 0.96, 0.99, 1.02 and then stops, so it can pass the limit by up to one step.
        while (transform.localScale.sqrMagnitude < (Vector3.one * maxScale).sqrMagnitude)
        {
            yield return new WaitForSecondsRealtime(scalePeriodRealTime);
            transform.localScale += Vector3.one * scaleSpeed;
        }

        StartCoroutine("ScaleDown");
    }

    IEnumerator ScaleDown()
    {
        StopCoroutine("ScaleUp");
        while (transform.localScale.sqrMagnitude > (Vector3.one * minScale).sqrMagnitude)
        {
            yield return new WaitForSecondsRealtime(scalePeriodRealTime);
            transform.localScale -= Vector3.one * scaleSpeed;
        }

        StartCoroutine("ScaleUp");
    }

    void ResetScale()
    {
        transform.localScale = Vector3.one * maxScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        StartCoroutine("ScaleDown");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        StartCoroutine("ScaleUp");
    }
}
