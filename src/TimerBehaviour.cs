/*
 * A countdown that its owner advances by calling UpdateTimer once per frame. Construction shows
 * the game manager's timer label, each call writes the remaining time to it, and TimerEnd fires
 * once when time runs out. TimerStop hides the label and freezes the countdown. After a stop or
 * the end, UpdateTimer returns at once and no longer raises timerUpdated.
 */
using System;
using UnityEngine;

[Serializable]
public class TimerBehaviour
{
    private float _timer;
    private bool _timerEnd;

    public Action TimerEnd;
    public Action timerUpdated;

    public TimerBehaviour(float timer)
    {
        _timer = timer;

        // Needs the game manager instance to exist when the timer is constructed.
        GameManager.Instance.TimerLabel.gameObject.SetActive(true);
    }

    public void TimerStop()
    {
        _timerEnd = true;

        GameManager.Instance.TimerLabel.gameObject.SetActive(false);
    }

    public void UpdateTimer()
    {
        if (_timerEnd)
        {
            return;
        }

        // The end is detected on the first call after the time goes negative, so the label can
        // show a small negative value. For example, 0.01 left with a delta of 0.02 shows -0.01,
        // and the next call fires TimerEnd.
        if (_timer >= 0.0f)
        {
            _timer -= Time.deltaTime;
            GameManager.Instance.SetTimerLabel(_timer);
        }
        else
        {
            _timerEnd = true;
            Debug.Log("TIMER END 1");
            if (TimerEnd != null)
            {
                Debug.Log("TIMER END 2");
                TimerEnd();
            }
        }

        // Runs on every call that is not stopped, including the call that raised TimerEnd.
        if (timerUpdated != null)
        {
            timerUpdated();
        }
    }
}
