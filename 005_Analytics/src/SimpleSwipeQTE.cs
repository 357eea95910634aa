/*
 * Turns the inherited swipe detection into a one-shot direction prompt. Begin shows the animator
 * for the expected direction and enables detection. The first swipe detected ends the run, as
 * success when it matches and as failure otherwise. Both outcomes fire the direction's feedback
 * trigger, stop capturing and log the result through Flurry analytics. End always reports failure.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Analytics;
using BelmeZa;

public class SimpleSwipeQTE : SwipeDetector, IQTE
{
    public Animator SwipeRight;
    public Animator SwipeLeft;
    public Animator SwipeUp;
    public Animator SwipeDown;

    /// <summary>
    /// Start adds all four directions, so Begin, the feedback methods and ResetFeedback depend on
    /// Start having run.
    /// </summary>
    private Dictionary<SwipeDirection, Animator> SwipeControllers = new Dictionary<SwipeDirection, Animator>();
    private readonly int FeedbackBad = Animator.StringToHash("OutBad");
    private readonly int FeedbackReset = Animator.StringToHash("restart");
    private readonly int In = Animator.StringToHash("In");

    /// <summary>
    /// One success trigger per direction; failure and reset each use a single shared trigger.
    /// </summary>
    private readonly Dictionary<SwipeDirection, int> FeedbackGood = new Dictionary<SwipeDirection, int>()
    {
        { SwipeDirection.Up, Animator.StringToHash("OutGoodUp") },
        { SwipeDirection.Down, Animator.StringToHash("OutGoodDown") },
        { SwipeDirection.Left, Animator.StringToHash("OutGoodLeft") },
        { SwipeDirection.Right, Animator.StringToHash("OutGoodRight") }
    };

    private SwipeDirection ExpectedSwipeDirection;
    private bool capturingSwipe;

    public event Action<BaseQTEEventArgs> QTECompleted = delegate { };

    protected override void Start()
    {
        base.Start();

        SwipeControllers.Add(SwipeDirection.Up, SwipeUp);
        SwipeControllers.Add(SwipeDirection.Down, SwipeDown);
        SwipeControllers.Add(SwipeDirection.Left, SwipeLeft);
        SwipeControllers.Add(SwipeDirection.Right, SwipeRight);

        // When the Right or Left animator finishes its Out animation, both of those objects are
        // hidden.
        SwipeRight.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;
        SwipeLeft.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;
    }

    private void OnQTEOutEnded()
    {
        SwipeRight.gameObject.SetActive(false);
        SwipeLeft.gameObject.SetActive(false);
    }

    #region IQTE

    public QTE_Type Type
    {
        get
        {
            return QTE_Type.SimpleSwipe;
        }
    }

    public void Begin(BaseQTEParams aParams)
    {
        ExpectedSwipeDirection = aParams.Direction;
        capturingSwipe = true;

        SwipeControllers[ExpectedSwipeDirection].gameObject.SetActive(true);
        SwipeControllers[ExpectedSwipeDirection].SetTrigger(In);
    }

    public void End()
    {
        CompletedWithFailure();
    }

    public void Abort()
    {
        capturingSwipe = false;
    }

    #endregion

    public override void Update()
    {
        // Base detection runs only while capturing, so gestures between runs are neither tracked
        // nor reported.
        if (capturingSwipe)
        {
            base.Update();
        }
    }

    protected override void OnSwipeCompleted(SwipeDirection aDirection)
    {
        // Any detected swipe ends the run; a wrong direction fails at once rather than waiting for
        // another try.
        if (aDirection == ExpectedSwipeDirection)
        {
            CompletedWithSuccess();
        }
        else
        {
            CompletedWithFailure();
        }
    }

    private void CompletedWithSuccess()
    {
        QTECompleted(BaseQTEEventArgs.Success);
        SwipeControllers[ExpectedSwipeDirection].SetTrigger(FeedbackGood[ExpectedSwipeDirection]);
        Abort();

        Flurry.Instance.LogQTE(QTE_Type.SimpleSwipe, true);
    }

    private void CompletedWithFailure()
    {
        QTECompleted(BaseQTEEventArgs.Failure);
        SwipeControllers[ExpectedSwipeDirection].SetTrigger(FeedbackBad);
        Abort();

        Flurry.Instance.LogQTE(QTE_Type.SimpleSwipe, false);
    }

    /// <summary>
    /// Targets the direction of the latest Begin, which stays set after the run ends.
    /// </summary>
    public void ResetFeedback()
    {
        SwipeControllers[ExpectedSwipeDirection].SetTrigger(FeedbackReset);
    }

    private void SetActiveSwipe(SwipeDirection aDirection)
    {
    }
}
