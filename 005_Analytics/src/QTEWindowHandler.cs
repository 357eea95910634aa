using UnityEngine;
using System;
using System.Collections;

public class QTEWindowHandler : MonoBehaviour
{
    /// <summary>
    /// Called when the QTE window is closed
    /// </summary>
    public event Action<BaseQTEEventArgs> QTECompleted = delegate { };

    /// <summary>
    /// Called when a QTE is completed with a success result
    /// </summary>
    public event Action QTESucceeded = delegate { };

    /// <summary>
    /// Called when a QTE is completed with a failure result
    /// </summary>
    public event Action QTEFailed = delegate { };

    /// <summary>
    /// Called when a choice QTE is completed with success, with the chosen direction
    /// </summary>
    public event Action<SwipeDirection> QTEDirectionChosen = delegate { };

    /// <summary>
    /// Called when a QTE is started
    /// </summary>
    public event Action<BaseQTEParams> QTEStarted = delegate { };

    public bool IsQTEStarted { get; private set; }

    /// <summary>
    /// Start the QTE process with specific parameters
    /// </summary>
    /// <param name="aParams">The corresponding QTE params</param>
    /// <param name="aWindowDuration">How long will the QTE stay on screen</param>
    /// <param name="aWindowTimeScale">The time scale for the QTE screen</param>
    public void StartQTE(BaseQTEParams aParams, float aWindowDuration, float aWindowTimeScale)
    {
        if (IsQTEStarted)
        {
            EndQTE();
        }

        QTEStarted(aParams);

        IsQTEStarted = true;

        if (QTEScreen.ActiveScreen != null)
        {
            // The handler subscribes only when a screen exists; with none the QTE is flagged as
            // started until the next EndQTE or StartQTE, and never times out or completes.
            QTEScreen.QTECompleted += OnQTECompleted;
            QTEScreen.ActiveScreen.BeginQTE(aParams);
            TimeScaleManager.SetTimeScale(aWindowTimeScale);

            if (aWindowDuration > 0)
            {
                // The timeout counts unscaled time with pause, so the slowed time scale does not
                // lengthen the window.
                StartCoroutine(WaitThenCall(aWindowDuration, () => OnQTETimeout(BaseQTEEventArgs.Failure)));
            }
        }
    }

    /// <summary>
    /// End the QTE process and notify that the QTE failed
    /// </summary>
    public void EndQTE()
    {
        OnQTETimeout(BaseQTEEventArgs.Failure);
    }

    private void OnDestroy()
    {
        QTEScreen.QTECompleted -= OnQTECompleted;
    }

    private void OnQTETimeout(BaseQTEEventArgs aEventArgs)
    {
        if (QTEScreen.ActiveScreen != null)
            QTEScreen.ActiveScreen.EndQTE();
        OnQTECompleted(aEventArgs);
    }

    private IEnumerator WaitThenCall(float aDelay, Action aCallback)
    {
        float elapsedTime = 0;

        while (elapsedTime < aDelay)
        {
            elapsedTime += TimeScaleManager.UnscaledDeltaTimeWithPause;
            yield return null;
        }

        aCallback.Invoke();
    }

    /// <summary>
    /// Stops the pending timeout, restores normal time scale and unsubscribes before listeners run,
    /// so a listener can start the next QTE.
    /// </summary>
    private void OnQTECompleted(BaseQTEEventArgs aEventArgs)
    {
        StopAllCoroutines();
        IsQTEStarted = false;
        QTEScreen.QTECompleted -= OnQTECompleted;
        TimeScaleManager.SetTimeScale(1);
        BroadcastQTEResult(aEventArgs);
    }


    private void BroadcastQTEResult(BaseQTEEventArgs aEventArgs)
    {
        QTECompleted(aEventArgs);
        if (aEventArgs.IsSuccess)
        {
            // A successful choice QTE reports its direction instead of QTESucceeded; QTECompleted
            // fires in every case.
            if (aEventArgs is ChoiceQTEEventArgs)
            {
                QTEDirectionChosen((aEventArgs as ChoiceQTEEventArgs).ChosenDirection);
            }
            else
            {
                QTESucceeded();
            }
        }
        else
        {
            QTEFailed();
        }
    }
}
