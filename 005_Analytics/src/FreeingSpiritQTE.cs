/*
 * Runs a tap-to-charge gauge: each tap adds the per-tap force, and each unpaused frame while
 * capturing drains force at the opposed speed and redraws the gauge. Reaching the target force
 * calls End, which reports success. If End is called any other way with force short of the target,
 * it reports failure. Both outcomes call Abort, which zeroes every value and stops capturing, so
 * later frames and taps change nothing.
 */
using UnityEngine;
using System;
using BelmeZa;

public class FreeingSpiritQTE : MonoBehaviour, IQTE
{
    public Animator m_TapController;
    public TapDetector m_TapDetector;

    public ImageIgloo m_Gauge;
    public float m_MinGaugeFillValue;
    public float m_MaxGaugeFillValue;

    /// <summary>
    /// Begin sets it and Abort zeroes it, so taps outside a run add nothing even though tap
    /// handling does not check the capture flag.
    /// </summary>
    private float m_PlayerForcePerTap;
    private float m_OpposedForceSpeed;
    private float m_ForceToReach;
    private bool m_CapturingTap;
    private float m_CurrentForce;

    private static readonly int CaptureTap = Animator.StringToHash("CaptureTap");
    private static readonly int FeedbackGood = Animator.StringToHash("OutGoodTap");
    private static readonly int FeedbackBad = Animator.StringToHash("OutBad");
    private static readonly int FeedbackReset = Animator.StringToHash("restart");
    private static readonly int In = Animator.StringToHash("In");
    private static readonly int Tap = Animator.StringToHash("Tap");

    public event Action<BaseQTEEventArgs> QTECompleted = delegate { };

    /// <summary>
    /// Begin overwrites this from its parameters, so a value set here lasts only until the next
    /// Begin.
    /// </summary>
    public float PlayerForcePerTap { set { m_PlayerForcePerTap = value; } }

    #region Unity Events

    private void Start()
    {
        m_TapDetector.TapDetected += OnTapDetected;
        m_TapController.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;
    }

    private void OnQTEOutEnded()
    {
        m_TapController.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        m_TapDetector.TapDetected -= OnTapDetected;
    }

    #endregion

    private void OnTapDetected()
    {
        // The Tap trigger fires on every detected tap, whether a run is active or not.
        m_TapController.SetTrigger(Tap);
        ApplyPlayerForce();
    }

    private void Update()
    {
        if (!m_CapturingTap)
        {
            return;
        }

        if (TimeScaleManager.IsGamePaused)
        {
            return;
        }

        // Drain runs before the end check, so taps must outpace the frame's drain; the gauge then
        // reads whatever value End left.
        ApplyOpposedForce();
        CheckForEnd();
        UpdateUI();
    }

    private void ApplyPlayerForce()
    {
        m_CurrentForce += Mathf.Abs(m_PlayerForcePerTap);
    }

    private void ApplyOpposedForce()
    {
        // Drain uses unscaled time, so it runs at real speed whatever the global time scale. For
        // example, with 10 per tap, 20 per second and a target of 100, two taps a second only
        // break even, while five a second reach the target in about 3.3 seconds.
        m_CurrentForce -= Time.unscaledDeltaTime * m_OpposedForceSpeed;
        // Force never goes below zero, so idle time cannot build a deficit the player must tap
        // back.
        m_CurrentForce = Mathf.Max(0, m_CurrentForce);
    }

    private void CheckForEnd()
    {
        // With a target of zero, the first capturing frame already meets it and succeeds.
        if (Mathf.Abs(m_CurrentForce) >= m_ForceToReach)
        {
            End();
        }
    }

    private void UpdateUI()
    {
        // Maps force onto the gauge range, e.g. min 0.2, max 0.8 and force half the target gives a
        // fill of 0.5.
        // With no target, as after End's Abort, the gauge shows its minimum.
        float ratio = m_ForceToReach > 0 ? m_CurrentForce / m_ForceToReach : 0f;
        m_Gauge.fillAmount = m_MinGaugeFillValue + (m_MaxGaugeFillValue - m_MinGaugeFillValue) * ratio;
    }

    #region IQTE

    public QTE_Type Type
    {
        get
        {
            return QTE_Type.FreeingSpirit;
        }
    }

    public void Begin(BaseQTEParams aParams)
    {
        m_CapturingTap = true;
        m_PlayerForcePerTap = aParams.PlayerForcePerTap;
        m_ForceToReach = aParams.ForceToReach;
        m_OpposedForceSpeed = aParams.OpposedForceSpeed;

        m_TapController.gameObject.SetActive(true);
        m_TapController.SetTrigger( In );

        if ( MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.FreeSpirit )
        {
            MonoSingleton<TutorialManager>.Instance.ShowTuturialScreen();
        }
    }

    public void End()
    {
        // A run that has already reported (Abort cleared force and target) reports nothing more.
        if (!m_CapturingTap)
            return;

        if (m_CurrentForce >= m_ForceToReach)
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
        m_PlayerForcePerTap = 0;
        m_ForceToReach = 0;
        m_CurrentForce = 0;
        m_OpposedForceSpeed = 0;
    }

    #endregion

    private void CompletedWithSuccess()
    {
        // In the tutorial's spirit step, success advances the tutorial and failure marks the step
        // failed.
        QTECompleted(BaseQTEEventArgs.Success);
        m_TapController.SetTrigger(FeedbackGood);
        Abort();

        if ( MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.FreeSpirit )
        {
            MonoSingleton<TutorialManager>.Instance.NextStep();
        }
    }

    private void CompletedWithFailure()
    {
        QTECompleted(BaseQTEEventArgs.Failure);
        m_TapController.SetTrigger(FeedbackBad);
        Abort();

        if ( MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.FreeSpirit )
        {
            MonoSingleton<TutorialManager>.Instance.StepFailed();
        }
    }
}
