using UnityEngine;

/// <summary>
/// Applies random position and rotation jitter to this camera just before culling. A shake has an
/// ease-in phase, a steady phase and an ease-out phase, and a new shake only replaces the current
/// one when it has higher priority.
/// </summary>
public class Shaker : MonoBehaviour 
{
    private ShakeData 		m_CurShakeData;
    private Transform 		m_Transform;
    private float 			m_Timer;
    private bool 			m_IsShaking;
    private bool 			m_IsPaused;
    
	public bool IsShaking 
	{
		get {return m_IsShaking;}	
	}
	
	public bool IsPaused 
	{
		get { return m_IsPaused; }
	}
	
    private void Awake()
    {	        
    	//Cache transform component for perf concerns
        m_Transform = transform;
    }

    /// <summary>
    /// Called just before a camera gets to render the scene.
    /// We handle shake related filters here so it does not have repercussion on the next frame position.
    /// </summary>
    private void OnPreCull()
    {
        if ( m_IsShaking && !m_IsPaused )
        {
        	//Decrease timer by frame consumed time
            m_Timer -= Time.deltaTime;
            // The timer counts down from ease-in + shake + ease-out to zero.
            if(m_Timer <= 0.0)
            {
                m_IsShaking = false;
            }
            else
            {
            	//Compute Composite Ease factor
            	float lT3Ratio = ComputeEaseRatio();
            	//Compute Composite Pulse Factor
            	float lT4Ratio = ComputePulseRatio();
            	
				//Compute Position Shake value
                float x = UnityEngine.Random.Range(-m_CurShakeData.m_PosAmplitude.x, m_CurShakeData.m_PosAmplitude.x) * lT3Ratio * lT4Ratio;
                float y = UnityEngine.Random.Range(-m_CurShakeData.m_PosAmplitude.y, m_CurShakeData.m_PosAmplitude.y) * lT3Ratio * lT4Ratio;
                float z = UnityEngine.Random.Range(-m_CurShakeData.m_PosAmplitude.z, m_CurShakeData.m_PosAmplitude.z) * lT3Ratio * lT4Ratio;

				//Compute Orientation Shake value
                float rx = UnityEngine.Random.Range(-m_CurShakeData.m_RotAmplitude.x, m_CurShakeData.m_RotAmplitude.x) * lT3Ratio * lT4Ratio;
                float ry = UnityEngine.Random.Range(-m_CurShakeData.m_RotAmplitude.y, m_CurShakeData.m_RotAmplitude.y) * lT3Ratio * lT4Ratio;
                float rz = UnityEngine.Random.Range(-m_CurShakeData.m_RotAmplitude.z, m_CurShakeData.m_RotAmplitude.z) * lT3Ratio * lT4Ratio;

                //Apply transform values (depending if Local or World)
                if(m_CurShakeData.m_LocalShake)
                {
                	//Apply local shake
                	Vector3 lForce = Vector3.zero;
                	Vector3 lLocalPos = m_Transform.localPosition;
                	Quaternion lLocalOrien = m_Transform.localRotation;
                	
                	//apply position shake - express value as offset in camera relative axis system 
                	lForce = lLocalOrien * Vector3.right;
                	lForce *= x;
                	lLocalPos += lForce;

                	lForce = lLocalOrien * Vector3.up;
                	lForce *= y;
                	lLocalPos += lForce;

                	lForce = lLocalOrien * Vector3.forward;
                	lForce *= z;
                	lLocalPos += lForce;

					m_Transform.localPosition = lLocalPos;

					//apply orientation shake - if interested in more crazy local shake try to use camera forward as rotation axis (way more nausea like)
					m_Transform.Rotate(Vector3.right, rx, Space.Self);
					m_Transform.Rotate(Vector3.forward, rz, Space.Self);
					m_Transform.Rotate(Vector3.up, ry, Space.Self);
				}
				else
				{
					//Apply global shake
					Vector3 lCurrentPos = m_Transform.position;
					lCurrentPos.x += x;
					lCurrentPos.y += y;
					lCurrentPos.z += z;
					m_Transform.position = lCurrentPos;
					
					m_Transform.Rotate(Vector3.right, rx, Space.World);
					m_Transform.Rotate(Vector3.forward, rz, Space.World);
					m_Transform.Rotate(Vector3.up, ry, Space.World);
				}
            }
        }
    }
    
    private float ComputeEaseRatio()
    {
        // The timer counts down, so this is the elapsed time. For example, with in = 1, shake = 2,
        // out = 1 and the timer at 3.5, elapsed is 0.5 and the ratio is (0.5)² = 0.25.
        float timeDone = m_CurShakeData.m_EaseInDuration - (m_Timer - (m_CurShakeData.m_ShakeDuration + m_CurShakeData.m_EaseOutDuration));
        // Negative until the ease-out phase. After that it counts up from 0 to out.
        float timeLeft = m_CurShakeData.m_EaseOutDuration - m_Timer;

        float lRatio = 1.0f;
        if ( timeDone < m_CurShakeData.m_EaseInDuration )
        {
            lRatio = EaseIn(timeDone / m_CurShakeData.m_EaseInDuration);
        }
        else if(timeLeft >= 0.0f && timeLeft < m_CurShakeData.m_EaseOutDuration)
        {
            lRatio = EaseOut(timeLeft / m_CurShakeData.m_EaseOutDuration);
        }
        
        return lRatio;
    }
    
    private float ComputePulseRatio()
    {
    	float lRatio = 1.0f;
    	
    	// Pulse computation : multiply value from 0 to 1 depending on shake time
    	// Then produce a sinusoidal value that would make the shake pulse : goes from 0 to 1 on period duration time to the peek and the go down to 0
        if(m_CurShakeData.m_ShakePeriod > 0.0f)
        {
        	float maxTime = (m_CurShakeData.m_EaseInDuration + m_CurShakeData.m_EaseOutDuration + m_CurShakeData.m_ShakeDuration);
        	
        	// Elapsed time within the current period, as 0..1. Sin(πr) then rises from 0 to 1 and
        	// falls back to 0 once per period.
        	float timeRatio = ((maxTime - m_Timer) % m_CurShakeData.m_ShakePeriod) / m_CurShakeData.m_ShakePeriod;
	        lRatio = timeRatio * Mathf.PI;

	        lRatio = Mathf.Sin(lRatio);
        }
        
        return lRatio;
    }

    private float EaseIn(float aPercentage)
	{
		//Clamp 0 1
		float factor = Mathf.Clamp01(aPercentage);
		//Apply square
		return factor * factor;
	}
	
    private float EaseOut(float aPercentage)
	{
		//Keep from 0 to 1 but inverts behavior
		float factor = 1.0f - Mathf.Clamp01(aPercentage);
		//Apply square
		return factor * factor;
	}

    public bool CustomShake(ShakeData aShakeData)
    {
		//Apply provided shake data if current one is less prior
        if( !m_IsShaking || m_CurShakeData.m_Priority < aShakeData.m_Priority )
        {
            m_CurShakeData = aShakeData;
            // The timer is reset to the full length so the new shake starts at the beginning of
            // its ease-in.
            m_Timer = m_CurShakeData.m_ShakeDuration + m_CurShakeData.m_EaseInDuration + m_CurShakeData.m_EaseOutDuration;
            m_IsShaking = true;
        }

        return m_IsShaking;
    }
    
    public void Pause()
    {
    	// A paused shake keeps its remaining time and adds no jitter.
    	m_IsPaused = true;
    }
    
    public void Resume()
    {
    	m_IsPaused = false;
    }
}
