/*
 * Runs a timed tap quick-time event. Begin stores the delay and the maximum duration, shows the
 * prompt and scales its two animations to those times. Update then adds up the elapsed time until
 * a tap, the window-end callback, End or the timeout settles the event. A tap before MaxDuration
 * reports success and every other ending reports failure, and QteResolved lets only the first
 * ending raise QTECompleted, trigger feedback and log to Flurry. In the counter-attack,
 * ranged-dodge and back-to-fight tutorial steps, passing the delay freezes both fighters until the
 * ending restores them and moves the tutorial on.
 */
using Analytics;
using CoreGame;
using BelmeZa;
using System;
using UnityEngine;

public class TimedTapQTE : MonoBehaviour, IQTE
{
    private static readonly int FeedbackGood = Animator.StringToHash("OutGoodTap");
    private static readonly int FeedbackBad = Animator.StringToHash("OutBad");
    private static readonly int FeedbackReset = Animator.StringToHash("restart");
    private static readonly int In = Animator.StringToHash("In");
    private static readonly int TimedCircleSpeed = Animator.StringToHash("TimedCircleSpeed");
    private static readonly int CountDownSpeed = Animator.StringToHash("CountDownSpeed");
    private static readonly int StartTimedCircle = Animator.StringToHash("StartTimedCircle");
    private static readonly int StartCountDown = Animator.StringToHash("StartCountDown");

    public event Action<BaseQTEEventArgs> QTECompleted;

    public Animator TimedTapController;
    public TapDetector TapDetector;

    /// <summary>
    /// Begin sets this and Abort clears it; while it is false, taps, Update and the window-end
    /// callback do nothing.
    /// </summary>
    private bool qteStarted;

    // params
    private float MaxDuration;
    private float delay;
    /// <summary>
    /// Seconds since Begin, checked against both delay and MaxDuration.
    /// </summary>
    private float timeDone;

    /// <summary>
    /// The first completion sets this and only Begin resets it, so later completion calls return
    /// without reporting again.
    /// </summary>
    private bool QteResolved;

    private void Start()
    {
        TapDetector.TapDetected += OnTapDetected;
        // The prompt's out animation raises this event when it finishes, and the prompt object is
        // then hidden.
        TimedTapController.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;

        TimeScaleManager.Instance.OnGamePause += OnQTEPause;
        TimeScaleManager.Instance.OnGameResume += OnQTEResume;
    }

    private void OnQTEOutEnded()
    {
        this.TimedTapController.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        TapDetector.TapDetected -= OnTapDetected;

        if (TimeScaleManager.IsInstantiated)
        {
            TimeScaleManager.Instance.OnGamePause -= OnQTEPause;
            TimeScaleManager.Instance.OnGameResume -= OnQTEResume;
        }
    }

    private void OnTapDetected()
    {
        if (!qteStarted)
            return;

        // A late tap still settles the event, but as a failure; a tap at exactly MaxDuration
        // fails.
        if (timeDone >= MaxDuration)
        {
            CompletedWithFailure();
        }
        else
        {
            CompletedWithSuccess();
        }
    }

    private void Update()
    {
        if (!qteStarted)
            return;

        // Time advances by TimeScaleManager.UnscaledDeltaTimeWithPause rather than Time.deltaTime.
        timeDone += TimeScaleManager.UnscaledDeltaTimeWithPause;

        if (timeDone >= delay)
        {
            // In these tutorial steps, once the delay has passed, the Toa animator is slowed
            // almost to a stop and the enemy animator is stopped. The return skips the timeout
            // check below, so the player stays on the prompt until a tap, the window end or End
            // settles it.
            if (TutorialManager.Instance.CurrentStep == ETutorialStep.CounterAttack
            || TutorialManager.Instance.CurrentStep == ETutorialStep.DodgeRanged
            || TutorialManager.Instance.CurrentStep == ETutorialStep.BackToFight)
            {
                BattleLoaderTemp.Instance.CurrentToa.GetComponent<Animator>().speed = 0.001f;
                BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<Animator>().speed = 0f;
                return;
            }
        }

        if (timeDone >= MaxDuration)
        {
            CompletedWithFailure();
        }
    }

    /// <summary>
    /// Called from outside to close the window early; it reports failure only while the event is
    /// running.
    /// </summary>
    public void OnTimedTapWindowEnd()
    {
        if (!qteStarted)
            return;
        CompletedWithFailure();
    }

    public QTE_Type Type { get { return QTE_Type.TimedTap; } }

    public void Begin(BaseQTEParams aParams)
    {
        var maxDuration = aParams.Duration;

        if (TutorialManager.Instance.CurrentStep == ETutorialStep.CounterAttack
            || TutorialManager.Instance.CurrentStep == ETutorialStep.DodgeRanged
            || TutorialManager.Instance.CurrentStep == ETutorialStep.BackToFight)
        {
            TutorialManager.Instance.ShowTuturialScreen();
        }

        MaxDuration = maxDuration;
        delay = aParams.Delay;
        timeDone = 0f;

        QteResolved = false;
        qteStarted = true;

        this.TimedTapController.gameObject.SetActive(true);
        // Each animator speed is the reciprocal of its phase time so the animation spans that
        // phase; a delay of 2 seconds gives speed 0.5, which stretches a one-second clip to two
        // seconds.
        TimedTapController.SetFloat(TimedCircleSpeed, 1 / delay);
        TimedTapController.SetFloat(CountDownSpeed, 1 / maxDuration);
        TimedTapController.SetTrigger(In);
        TimedTapController.SetTrigger(StartTimedCircle);
    }

    /// <summary>
    /// Forces a failure unless the event has already been settled.
    /// </summary>
    public void End()
    {
        CompletedWithFailure();
    }

    /// <summary>
    /// Stops the timing without reporting an ending and without touching QteResolved.
    /// </summary>
    public void Abort()
    {
        qteStarted = false;
        timeDone = 0f;
    }

    private void CompletedWithSuccess()
    {
        if (QteResolved)
            return;

        QteResolved = true;
        // Subscribers run before the feedback and Abort, while qteStarted is still true;
        // QteResolved is already set, so any nested completion call is ignored.
        if (QTECompleted != null)
            QTECompleted(BaseQTEEventArgs.Success);

        TimedTapController.SetTrigger(FeedbackGood);
        Abort();
        if (TutorialManager.Instance.CurrentStep == ETutorialStep.CounterAttack
            || TutorialManager.Instance.CurrentStep == ETutorialStep.DodgeRanged
            || TutorialManager.Instance.CurrentStep == ETutorialStep.BackToFight)
        {
            // Restores normal speed on the two animators that Update froze, before the tutorial
            // moves on.
            BattleLoaderTemp.Instance.CurrentToa.GetComponent<Animator>().speed = 1f;
            BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<Animator>().speed = 1f;
            TutorialManager.Instance.NextStep();
        }

        Flurry.Instance.LogQTE(QTE_Type.TimedTap, true);
    }

    private void CompletedWithFailure()
    {
        if (QteResolved)
            return;

        QteResolved = true;
        if (QTECompleted != null)
            QTECompleted(BaseQTEEventArgs.Failure);

        TimedTapController.SetTrigger(FeedbackBad);
        Abort();

        if (TutorialManager.Instance.CurrentStep == ETutorialStep.CounterAttack
            || TutorialManager.Instance.CurrentStep == ETutorialStep.DodgeRanged
            || TutorialManager.Instance.CurrentStep == ETutorialStep.BackToFight)
        {
            BattleLoaderTemp.Instance.CurrentToa.GetComponent<Animator>().speed = 1f;
            BattleLoaderTemp.Instance.CurrentEnemy.GetComponent<Animator>().speed = 1f;

            TutorialManager.Instance.StepFailed();
        }

        Flurry.Instance.LogQTE(QTE_Type.TimedTap, false);
    }

    private void OnQTEPause()
    {
        // Pausing freezes the prompt's animations, and resuming sets their speed back to 1.
        TimedTapController.speed = 0f;
    }

    private void OnQTEResume()
    {
        TimedTapController.speed = 1f;
    }
}
