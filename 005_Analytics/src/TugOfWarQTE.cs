/*
 * Runs a tug-of-war quick-time event. Player taps push a shared force up while an enemy force
 * curve pulls it down every frame. Begin loads the curve, the per-tap force and the target, and
 * takes the duration from the curve's last key. Update then advances the timer, applies the enemy
 * pull, checks whether the force has reached the target in either direction and refreshes the
 * gauge. End picks the winner by the sign of the force and reports it through QTECompleted, the
 * tutorial and Flurry, and Abort then clears the run values. The current Toa's UnityHandler,
 * tracked through the Toa change event, can scale each tap.
 */
using CoreGame;
using BelmeZa;
using System;
using UnityEngine;
using UnityEngine.UI;

public class TugOfWarQTE : MonoBehaviour, IQTE
{
    private static readonly int CaptureTap = Animator.StringToHash("CaptureTap");
    private static readonly int FeedbackGood = Animator.StringToHash("OutGoodTap");
    private static readonly int FeedbackBad = Animator.StringToHash("OutBad");
    private static readonly int FeedbackReset = Animator.StringToHash("restart");
    private static readonly int In = Animator.StringToHash("In");
    private static readonly int Tap = Animator.StringToHash("Tap");
    /// <summary>
    /// The baseline fill: the gauge shows 0.25 when even, 0 at a full enemy win and 0.5 at a full
    /// player win.
    /// </summary>
    private float DEFAULT_UI_GAUGE_FILL_AMOUT = 0.25f;

    public event Action<BaseQTEEventArgs> QTECompleted;

    public Animator m_TapController;
    public TapDetector m_TapDetector;
    public ImageIgloo m_Gauge;

    private bool m_ShowTapFeedback;

    private AnimationCurve m_EnemyForceCurve;
    private float m_PlayerForcePerTap;
    private float m_ForceToReach;

    private float m_TugOfWarMaxDuration;

    private bool m_CapturingTap;
    /// <summary>
    /// A positive value means the player is ahead; the run ends once its size reaches
    /// m_ForceToReach.
    /// </summary>
    private float m_CurrentForce;
    private float m_TugOfWarTimer;

    public float GaugeRatio
    {
        get
        {
            // Maps the force from -m_ForceToReach..m_ForceToReach onto 0..1; force 5 with target
            // 10 gives (0.5 + 1) * 0.5 = 0.75, and with no target the ratio stays at 0.5.
            return m_ForceToReach > 0 ? ((m_CurrentForce / m_ForceToReach) + 1) * 0.5f : 0.5f;
        }
    }

    /// <summary>
    /// Only onToaChange sets this, so it stays null until the first Toa change after Start.
    /// </summary>
    private UnityHandler m_ToaUnityHandler = null;

    private void Start()
    {
        m_TapDetector.TapDetected += OnTapDetected;
        m_TapController.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;

        BattleLoaderTemp.Instance.OnToaChange += onToaChange;
    }

    private void OnQTEOutEnded()
    {
        this.m_TapController.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        m_TapDetector.TapDetected -= OnTapDetected;

        if (BattleLoaderTemp.IsInstantiated)
        {
            BattleLoaderTemp.Instance.OnToaChange -= onToaChange;
        }
    }

    private void OnTapDetected()
    {
        if (m_ShowTapFeedback)
        {
            m_TapController.SetTrigger(Tap);
        }

        // Taps are not checked against m_CapturingTap; outside a run Abort has set the per-tap
        // force to 0, so they add nothing.
        ApplyPlayerForce();
    }

    private void Update()
    {
        if (!m_CapturingTap)
            return;

        // The curve is sampled at this timer, which uses Time.deltaTime, while the enemy pull uses
        // TimeScaleManager.UnscaledDeltaTimeWithPause.
        m_TugOfWarTimer += Time.deltaTime;
        if (m_TugOfWarTimer > m_TugOfWarMaxDuration)
        {
            End();
        }
        else
        {
            ApplyEnemyForce();
            CheckForWinner();
        }

        UpdateUI();
    }

    private void ApplyPlayerForce()
    {
        var toTest = m_PlayerForcePerTap;
        if (m_ToaUnityHandler != null && m_ToaUnityHandler.IsInUnityForm)
        {
            toTest *= m_ToaUnityHandler.m_ClashStrengthFactor;
        }

        // Abs makes every tap push toward the player, even if the clash factor is negative; force
        // 2 with factor 1.5 in unity form adds 3.
        m_CurrentForce += Mathf.Abs(toTest);
    }

    private void ApplyEnemyForce()
    {
        // The pull is the curve's absolute value at the current timer times the frame step; a
        // curve value of 4 over 0.02 seconds removes 0.08.
        m_CurrentForce -= Mathf.Abs(m_EnemyForceCurve.Evaluate(m_TugOfWarTimer)) * TimeScaleManager.UnscaledDeltaTimeWithPause;
    }

    private void CheckForWinner()
    {
        // Reaching the target in either direction ends the run, and End then picks the side by the
        // sign.
        if (Mathf.Abs(m_CurrentForce) >= m_ForceToReach)
        {
            End();
        }
    }

    private void UpdateUI()
    {
        // With no target, as after End's Abort, the gauge shows even.
        float result = m_ForceToReach > 0 ? m_CurrentForce / m_ForceToReach : 0f;
        // With force 5 and target 10 the fill is 0.25 + 0.25 * 0.5 = 0.375.
        m_Gauge.fillAmount = DEFAULT_UI_GAUGE_FILL_AMOUT + DEFAULT_UI_GAUGE_FILL_AMOUT * result;
    }

    public QTE_Type Type { get { return QTE_Type.TugOfWar; } }

    public void Begin(BaseQTEParams aParams)
    {
        m_CapturingTap = true;
        m_ShowTapFeedback = true;

        m_EnemyForceCurve = aParams.EnemyForceCurve;
        m_PlayerForcePerTap = aParams.PlayerForcePerTap;
        m_ForceToReach = aParams.ForceToReach;
        // The curve needs at least one key, and the time of its last key sets how long the run
        // lasts.
        m_TugOfWarMaxDuration = m_EnemyForceCurve[m_EnemyForceCurve.length - 1].time;

        m_TugOfWarTimer = 0;

        this.m_TapController.gameObject.SetActive(true);
        m_TapController.SetTrigger(In);

        if (TutorialManager.Instance.CurrentStep == ETutorialStep.Clash)
        {
            TutorialManager.Instance.ShowTuturialScreen();
        }
    }

    public void End()
    {
        // A run that has already reported (Abort cleared its force) reports nothing more.
        if (!m_CapturingTap)
            return;

        // A force of exactly zero, a draw, counts as failure.
        if (m_CurrentForce > 0)
        {
            CompletedWithSuccess();
        }
        else
        {
            CompletedWithFailure();
        }
    }

    public void Abort()
    {
        m_CapturingTap = false;
        m_ShowTapFeedback = false;

        // With the target at zero, GaugeRatio and UpdateUI fall back to their even values.
        m_EnemyForceCurve = null;
        m_PlayerForcePerTap = 0;
        m_ForceToReach = 0;
        m_TugOfWarMaxDuration = 0;

        m_TugOfWarTimer = 0;
        m_CurrentForce = 0;
    }

    private void CompletedWithSuccess()
    {
        // Subscribers see the result before the feedback, Abort and the tutorial step run.
        if (QTECompleted != null)
            QTECompleted(BaseQTEEventArgs.Success);

        m_TapController.SetTrigger(FeedbackGood);
        Abort();

        if (TutorialManager.Instance.CurrentStep == ETutorialStep.Clash)
        {
            TutorialManager.Instance.NextStep();
        }

        Analytics.Flurry.Instance.LogQTE(QTE_Type.TugOfWar, true);
    }

    private void CompletedWithFailure()
    {
        if (QTECompleted != null)
            QTECompleted(BaseQTEEventArgs.Failure);

        m_TapController.SetTrigger(FeedbackBad);
        Abort();

        if (TutorialManager.Instance.CurrentStep == ETutorialStep.Clash)
        {
            TutorialManager.Instance.StepFailed();
        }

        Analytics.Flurry.Instance.LogQTE(QTE_Type.TugOfWar, false);
    }

    private void onToaChange(GameObject aNewToa, GameObject aOldToa)
    {
        // This may be null when there is no new Toa or it has no UnityHandler; ApplyPlayerForce then
        // uses the plain per-tap force.
        m_ToaUnityHandler = (aNewToa != null) ? aNewToa.GetComponent<UnityHandler>() : null;
    }
}
