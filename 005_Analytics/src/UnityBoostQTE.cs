/*
 * Runs a circle-swipe quick-time event. Begin resets state and shows the spinner; while capturing,
 * Update runs the base circle detection, advances a timer, points the arrow at the pointer and
 * eases the progress ring toward circles over maximum. End fires when the ring fills or the timer
 * reaches the duration, reports curve-based attack and defense bonuses, then calls Abort to stop
 * capturing. Animation events on the spinner toggle the intro pulse and hide the spinner after its
 * out animation.
 */
using System;
using System.Collections;
using UnityEngine;
using BelmeZa;

public class UnityBoostQTE : CircleDetector, IQTE
{
    public event Action<BaseQTEEventArgs> QTECompleted;
	public AnimationCurve m_TurnAttackBonusCurve;
	public AnimationCurve m_TurnDefenseBonusCurve;
	public Animator m_SpinAnimator;
	public Camera m_UICamera;
	public RectTransform m_ArrowPicture;
	public ImageIgloo m_ProgressCirclePicture;
	public RectTransform m_IntroPulsePicture;
    public float m_PulseRotationSpeed = 5f;
    public int m_MaxCircleCount;
	public float m_MaxAttackBonus;
	public float m_MaxDefenseBonus;

	private bool m_CapturingSwipe;
	private float m_Duration;
	private float m_TempDuration;
	private int m_CircleCount;
	private float m_Timer;
   
	private int FeedbackIn = Animator.StringToHash("In");
	private int FeedbackOut = Animator.StringToHash("Out");
	private int StopPulse = Animator.StringToHash("StopSpin");

	private bool m_pulse;

	protected override void Start()
	{
		base.Start();
		// The spinner's object must carry a QTEAnimEventDispatcher, or GetComponent returns null
		// and these subscriptions throw.
		m_SpinAnimator.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent += OnQTEOutEnded;
		m_SpinAnimator.GetComponent<QTEAnimEventDispatcher>().OnPulseInEvent += OnPulseIn;
        m_SpinAnimator.GetComponent<QTEAnimEventDispatcher>().OnPulseOutEvent += OnPulseOut;
	}

	void OnDestroy()
	{
		m_SpinAnimator.GetComponent<QTEAnimEventDispatcher>().OnQTEOutEndedEvent -= OnQTEOutEnded;
		m_SpinAnimator.GetComponent<QTEAnimEventDispatcher>().OnPulseInEvent -= OnPulseIn;
		m_SpinAnimator.GetComponent<QTEAnimEventDispatcher>().OnPulseOutEvent -= OnPulseOut;
	}

	private void OnQTEOutEnded()
	{
		m_SpinAnimator.gameObject.SetActive(false);
	}

	private void OnPulseIn()
	{
		m_pulse = true;
	}

	private void OnPulseOut()
	{
		m_pulse = false;
		// Resetting the pulse image's rotation makes the next intro start from an upright pose.
		m_IntroPulsePicture.rotation = Quaternion.identity;
	}

    public override void Update() 
	{
		if (m_CapturingSwipe)
        {
		    base.Update();
		    m_Timer += TimeScaleManager.UnscaledDeltaTimeWithPause;

            //pulse anim for intro
            if (m_CircleCount == 0 && m_pulse)
                m_IntroPulsePicture.Rotate(0, 0, -m_PulseRotationSpeed);

            ImageRotation();

		    // With t fixed at 0.25 the ring closes a quarter of the gap each frame: with maximum 4
		    // and 2 circles the target is 0.5, so a fill of 0.25 becomes 0.3125.
		    m_ProgressCirclePicture.fillAmount = Mathf.Lerp(m_ProgressCirclePicture.fillAmount,  m_CircleCount * (1f / m_MaxCircleCount), 0.25f);
			
            if (Mathf.Approximately(m_ProgressCirclePicture.fillAmount, 1))
				End();
			// Else End would report again, with the circles Abort has cleared.
			else if (m_Timer >= m_Duration)
				End();
		}
	}

	private void ImageRotation()
	{
		var screenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f);
		var worldSpace = m_UICamera.ScreenToWorldPoint(screenSpace);

		// Taking the pointer relative to this object measures the angle around the circle's own
		// centre.
		worldSpace -= transform.position;

		//Rotation Code
		float angle = Mathf.Atan2(worldSpace.y, worldSpace.x) * Mathf.Rad2Deg + 90;
		m_ArrowPicture.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
	}

	protected override void OnCircleCompleted() 
	{
		m_CircleCount++;
        m_SpinAnimator.SetTrigger(StopPulse);
		MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.UnitySequence_QTE_SFX.ToString());

	    if (MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.BoostUnityForm)
	    {
            //increment duration by second progressed so far because of the impact of FIRST (!) tutorial boost qte
			m_Duration = m_TempDuration + m_Timer;
            m_TempDuration = 0;
			MonoSingleton<BattleLoaderTemp>.Instance.m_CutsceneManager.ResumeCutscene();
			MonoSingleton<TutorialManager>.Instance.NextStep();
	    }
	}

    public QTE_Type Type { get { return QTE_Type.UnityBoost; } }

	public void Begin(BaseQTEParams aParams)
	{
		m_CapturingSwipe = true;
		// Count, timer and ring fill are reset so nothing carries over from an earlier run.
		m_CircleCount = 0;
		m_Duration = aParams.Duration;
		m_Timer = 0;
        m_SpinAnimator.gameObject.SetActive(true);
		m_SpinAnimator.SetTrigger(FeedbackIn);
		m_ProgressCirclePicture.fillAmount = 0;

	    if (MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.BoostUnityForm)
	        StartCoroutine(DisplayTutorial());
	}

	public void End() 
    {
	    // With no subscriber, End plays no sound, logs nothing and only calls Abort.
	    if (QTECompleted != null)
	    {
	        if (m_CircleCount >= m_MaxCircleCount)
	            MonoSingleton<AudioManager>.Instance.PlaySound(ESounds.UnitySequence_QTE_Complete_SFX.ToString());
            // Records the circle count through the Flurry analytics singleton.
            Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogBoostUnityQTE(Type, m_CircleCount);
	        m_SpinAnimator.SetTrigger(FeedbackOut);
	        QTECompleted(UnityBoostQTEEventArgs.Boost(GetAttackBonusRatio(), GetDefenseBonusRatio()));
	    }
		Abort();
	}

	public void Abort() 
	{
		m_CapturingSwipe = false;
		m_CircleCount = 0;
	}

	private IEnumerator DisplayTutorial()
	{
		yield return new WaitForEndOfFrame();
		MonoSingleton<TutorialManager>.Instance.ShowTuturialScreen();
        m_TempDuration = m_Duration;
		// An endless duration keeps the timer from ending the event while the tutorial screen is
		// shown.
		m_Duration = float.MaxValue;
		MonoSingleton<BattleLoaderTemp>.Instance.m_CutsceneManager.PauseCutscene();
	}

	private float GetAttackBonusRatio()
	{
		// For 3 of 4 circles the index is 0.75; a curve value of 0.6 is clamped to 0..1, and with
		// a maximum of 20 the bonus is 12.
		float scaleIndex = (float)m_CircleCount / (float)m_MaxCircleCount;
		return Mathf.Clamp01(m_TurnAttackBonusCurve.Evaluate(scaleIndex)) * m_MaxAttackBonus;
	}

	private float GetDefenseBonusRatio()
	{
		float scaleIndex = (float)m_CircleCount / (float)m_MaxCircleCount;
		return Mathf.Clamp01(m_TurnDefenseBonusCurve.Evaluate(scaleIndex)) * m_MaxDefenseBonus;
	}
}
