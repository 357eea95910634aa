/*
 * Animates the attached camera's field of view linearly from its value at the moment ChangeFOV is
 * called to a requested target over a duration. It can also return to the FOV captured in Awake.
 */
using UnityEngine;

public class FOVManager : MonoBehaviour 
{
	#region variables
	private Camera m_Camera;
	private float m_DefaultFOV;
	private float m_WantedFOV;
	private float m_TransitionDuration;
	private float m_StartFOV;
	private float m_Timer;
	#endregion

	private void Awake()
	{
		m_Camera = GetComponent<Camera>();
		m_DefaultFOV = m_Camera.fieldOfView;
		m_WantedFOV = m_DefaultFOV;
	}
	
	private void Update()
	{
		// Exact equality ends the transition once the lerp reaches t = 1.
		if ( m_Camera.fieldOfView == m_WantedFOV)
		{
			return;
		}
		m_Timer += Time.deltaTime;
		// With the default duration of 0, the division gives infinity once any time has passed,
		// which clamps to 1, so the FOV jumps straight to the target.
		float t = Mathf.Clamp01( m_Timer / m_TransitionDuration );
		m_Camera.fieldOfView = Mathf.Lerp( m_StartFOV, m_WantedFOV, t );
	}

	public void ChangeFOV (float aWantedFOV, float aDuration = 0.0f)
	{
		// Calls made before Awake has cached the camera are ignored.
		if ( m_Camera == null)
		{
			return;
		}
		m_StartFOV = m_Camera.fieldOfView;
		m_WantedFOV = aWantedFOV;
		m_TransitionDuration = aDuration;
		m_Timer = 0.0f;
	}

	public void ResetToDefaultFOV (float aDuration = 0.0f)
	{
		ChangeFOV(m_DefaultFOV, aDuration);
	}
}
