/*
 * Drives a tap prompt's Animator triggers and a fill image that drains over an optional time
 * window. WaitTap starts the prompt, and EndWaitTap or Good finishes it. Update reads the window
 * state those calls set.
 */
using UnityEngine;

public class TapFeedback : MonoBehaviour {
	private Animator m_Animator;

	private bool m_HasDuration;
	private float m_WindowDuration;
	private float m_ElapsedDuration;
	
	public ImageIgloo m_Fill;

	void Start () {
		m_Animator = GetComponent<Animator>();
	}
	
	void Update () {
		if(m_HasDuration) {
			// Unscaled time keeps the countdown running while Time.timeScale is zero.
			m_ElapsedDuration += Time.unscaledDeltaTime;
			if(m_ElapsedDuration >= m_WindowDuration)
				m_ElapsedDuration = m_WindowDuration;
	
			// Fill falls linearly from 1 to 0. For a 2 s window at 0.5 s elapsed, the fill is 1 -
			// 0.25 = 0.75. The clamp above holds it at 0 once the window ends.
			m_Fill.fillAmount = Mathf.Lerp(1.0f, 0.00f, m_ElapsedDuration / m_WindowDuration);
		} else {
			m_Fill.fillAmount = 1.0f;
		}
	}

	public void WaitTap(float aWindowDuration = 0.0f) {
		// A window of zero or less means no countdown, and Update then keeps the fill full.
		m_HasDuration = aWindowDuration > 0.0f;
		
		m_WindowDuration = aWindowDuration;
		m_ElapsedDuration = 0.0f;
		
		// Clearing pending exit triggers first keeps a queued OutPulse or Reset from firing right
		// after the prompt appears.
		m_Animator.ResetTrigger("OutPulse");
		m_Animator.ResetTrigger("Reset");
		m_Animator.SetTrigger("Ready");
		m_Animator.SetTrigger("ReadyPulse");
	}

	public void EndWaitTap() {
		m_HasDuration = false;
		
		m_Animator.ResetTrigger("ReadyPulse");
		m_Animator.SetTrigger("OutPulse");
		m_Animator.ResetTrigger("Ready");
		m_Animator.SetTrigger("Reset");
		m_Animator.ResetTrigger("Good");
		m_Animator.ResetTrigger("Bad");
	}

	internal void Good()
	{
		m_HasDuration = false;

		
		m_Animator.SetTrigger ("OutPulse");
		m_Animator.SetTrigger ("Good");
	}
}
