/*
 * Runs a timed boost window: right swipes raise a count, a difficulty curve maps the count to a 0
 * to 1 boost, and a meter eases toward that value. When the pause-aware unscaled timer reaches the
 * duration, End reports the boost ratio and plays the Out animation. Swipes in other directions
 * are ignored.
 */
using UnityEngine;
using System;
using BelmeZa;

public class SummonBoostQTE : SwipeDetector, IQTE
{
    public Animator m_SwipeAnimator;
    public SliderIgloo m_BoostMeter;
    public AnimationCurve m_SwipeDifficultyCurve;

    private int FeedbackGood = Animator.StringToHash("Good");
    private int FeedbackOut = Animator.StringToHash("Out");

    private bool m_CapturingSwipe;
    private float m_Duration;
    /// <summary>
    /// Holds the real duration while the tutorial step keeps the window open indefinitely.
    /// </summary>
    private float m_TempDuration;

    private int m_SwipeCount;
    private float m_Timer;
    private float m_MeterSmoothDampCurVel;

    public event Action<BaseQTEEventArgs> QTECompleted = delegate { };

    #region Unity Events

    protected override void Start()
    {
        base.Start();

        m_SwipeAnimator.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;
    }

    private void OnDestroy()
    {
        m_SwipeAnimator.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent -= OnQTEOutEnded;
    }

    private void OnQTEOutEnded()
    {
        m_SwipeAnimator.gameObject.SetActive(false);
    }

    #endregion

    #region IQTE

    public QTE_Type Type
    {
        get
        {
            return QTE_Type.SummonBoost;
        }
    }

    public void Begin(BaseQTEParams aParams)
    {
        m_CapturingSwipe = true;

        m_SwipeCount = 0;
        m_Duration = aParams.Duration;
        m_Timer = 0;

        m_BoostMeter.value = 0;
        m_MeterSmoothDampCurVel = 0;

        m_SwipeAnimator.gameObject.SetActive( true );

        if ( MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.IncreaseSpiritDmg )
        {
            MonoSingleton<TutorialManager>.Instance.ShowTuturialScreen();
            m_TempDuration = m_Duration;
            // The window stays open, and the cutscene stays paused, until the first right swipe.
            m_Duration = float.MaxValue;
            MonoSingleton<BattleLoaderTemp>.Instance.m_CutsceneManager.PauseCutscene();
        }
    }

    public void End()
    {
        // The ratio is read before Abort zeroes the count, so the reported boost reflects this
        // run.
        QTECompleted(SummonBoostQTEEventArgs.Boost(GetSwipeRatio()));
        m_SwipeAnimator.SetTrigger(FeedbackOut);
        Abort();
    }

    public void Abort()
    {
        m_CapturingSwipe = false;
        m_SwipeCount = 0;
    }

    #endregion

    public override void Update()
    {
        if (m_CapturingSwipe)
        {
            base.Update();

            UpdateUI();

            // Swipes are counted before the timer advances, so a swipe on the final frame still
            // counts.
            m_Timer += TimeScaleManager.UnscaledDeltaTimeWithPause;

            if (IsTimerFinished())
            {
                End();
            }
        }
    }

    private void UpdateUI()
    {
        float ratio = GetSwipeRatio();

        // Eases with a 0.25 second smoothing time and a top speed of 5 per second, driven by the
        // same pause-aware time step as the timer.
        m_BoostMeter.value = Mathf.SmoothDamp(m_BoostMeter.value, ratio, ref m_MeterSmoothDampCurVel, .25f, 5, TimeScaleManager.UnscaledDeltaTimeWithPause);
    }

    private float GetSwipeRatio()
    {
        // The curve is sampled at the raw swipe count, so its keys set how many swipes reach full
        // boost; values outside 0 to 1 are clamped.
        return Mathf.Clamp01(m_SwipeDifficultyCurve.Evaluate(m_SwipeCount));
    }

    protected override void OnSwipeCompleted(SwipeDirection aDirection)
    {
        if (aDirection == SwipeDirection.Right)
        {
            m_SwipeCount++;
            m_SwipeAnimator.SetTrigger(FeedbackGood);

            if ( MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.IncreaseSpiritDmg )
            {
                // Restarts the full window from this moment: a duration of 3 and a first swipe at
                // 7 seconds give 10, leaving 3 seconds.
                m_Duration = m_TempDuration + m_Timer;
                m_TempDuration = 0;
                MonoSingleton<BattleLoaderTemp>.Instance.m_CutsceneManager.ResumeCutscene();
                MonoSingleton<TutorialManager>.Instance.NextStep();
            }
        }
    }

    private bool IsTimerFinished()
    {
        return m_Timer >= m_Duration;
    }
}
