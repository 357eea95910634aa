/*
 * Counts taps toward the requested amount and reports success when it is reached, or failure if
 * End arrives first. The CountDown parameter picks which animator of the pair is shown and gets
 * the feedback, while taps from both detectors count alike. During the tutorial, taps are ignored
 * unless the tutorial allows attacking.
 */
using UnityEngine;
using System;
using BelmeZa;

public class SimpleTapQTE : MonoBehaviour, IQTE
{
    public Animator TapController_CD;
    public Animator TapController_NoCD;
    public TapDetector TapDetector_CD;
    public TapDetector TapDetector_NoCD;

    private int expectedTapCount;
    private int obtainedTapCount;
    private bool capturingTap;

    /// <summary>
    /// Chosen in Begin and left untouched by Abort, so feedback after a run still reaches the
    /// animator that run showed.
    /// </summary>
    private bool usesCD;

    private static readonly int CaptureTap = Animator.StringToHash("CaptureTap");
    private static readonly int FeedbackGood = Animator.StringToHash("OutGoodTap");
    private static readonly int FeedbackBad = Animator.StringToHash("OutBad");
    private static readonly int FeedbackReset = Animator.StringToHash("restart");
    private static readonly int In = Animator.StringToHash("In");

    public event Action<BaseQTEEventArgs> QTECompleted = delegate { };

    private Animator TapController { get { return usesCD ? TapController_CD : TapController_NoCD; } }

    private void Start()
    {
        TapDetector_CD.TapDetected += OnTapDetected;
        TapDetector_NoCD.TapDetected += OnTapDetected;

        TapController_CD.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;
        TapController_NoCD.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;
    }

    private void OnQTEOutEnded()
    {
        TapController_CD.gameObject.SetActive(false);
        TapController_NoCD.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        TapDetector_CD.TapDetected -= OnTapDetected;
        TapDetector_NoCD.TapDetected -= OnTapDetected;
    }

    private void OnTapDetected()
    {
        // A tap is dropped only while the tutorial is unfinished and attacking is not yet enabled;
        // once the tutorial is complete, every tap passes.
        if (!MonoSingleton<TutorialManager>.Instance.IsTutorialCompleted && !MonoSingleton<TutorialManager>.Instance.IsPlayerEnableToAttack())
            return;

        // An amount of zero never completes by tapping, leaving only End's failure. With an amount
        // of 3, the third tap succeeds, and Abort's reset makes a fourth tap do nothing.
        if (expectedTapCount > 0 && capturingTap)
        {
            obtainedTapCount++;

            if (obtainedTapCount >= expectedTapCount)
            {
                CompletedWithSuccess();
            }
        }
    }

    #region IQTE

    public QTE_Type Type
    {
        get
        {
            return QTE_Type.SimpleTap;
        }
    }

    public void Begin(BaseQTEParams aParams)
    {
        expectedTapCount = aParams.Amount;
        obtainedTapCount = 0;
        capturingTap = true;
        usesCD = aParams.CountDown;

        TapController.gameObject.SetActive(true);
        TapController.SetTrigger(In);
    }

    public void End()
    {
        // Only a prompt still waiting for taps fails; a finished one has already reported.
        if (capturingTap)
            CompletedWithFailure();
    }

    public void Abort()
    {
        capturingTap = false;
        expectedTapCount = 0;
        obtainedTapCount = 0;
    }

    #endregion

    private void CompletedWithSuccess()
    {
        // The result goes out first, then the feedback trigger on the animator chosen in Begin,
        // then Abort stops capturing.
        QTECompleted(BaseQTEEventArgs.Success);
        TapController.SetTrigger(FeedbackGood);
        Abort();
    }

    private void CompletedWithFailure()
    {
        QTECompleted(BaseQTEEventArgs.Failure);
        TapController.SetTrigger(FeedbackBad);
        Abort();
    }
}
