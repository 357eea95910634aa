/*
 * Adds a hand-held wobble on top of FollowTargetPosition. After the base class updates the
 * position, the camera is moved further by an offset along its own right, up and forward axes.
 * That offset eases between random points inside a min/max box. Each leg lasts its length times
 * m_HandHeldTimePerMeter, and a new random point is picked when a leg ends.
 */
using UnityEngine;

public class FollowTargetPositionHandHeld : FollowTargetPosition
{
	public float m_HandHeldTimePerMeter;
	public Vector3 m_HandHeldMovementMin;
	public Vector3 m_HandHeldMovementMax;

	private Vector3 	m_CurTargetPos;
	private Vector3		m_LastTargetPos;
	private float 		m_TotalTime;
	private float 		m_TimeDone;
	
    public override void EnterUpdatePosition()
    {
        base.EnterUpdatePosition();
        // Starting both points at zero makes the first leg run from no offset to the first random
        // point.
        m_CurTargetPos = Vector3.zero;
        m_LastTargetPos = Vector3.zero;
        SetupNewTarget();
        // Equal bounds or a non-positive time per meter make UpdatePosition skip the wobble
        // entirely.
        if ( m_HandHeldMovementMin == m_HandHeldMovementMax || m_HandHeldTimePerMeter <= 0.0f )
        {
              Debug.LogWarning("Cannot apply Handheld parameters (HandHeldMovementMin = HandHeldMovementMax or m_HandHeldTimePerMeter is <= 0.0f)."
                                + "Review your params or simply use FollowTargetPosition.");
        }    	
    }
    
    public override void UpdatePosition()
    {	
	    base.UpdatePosition();
	   	if( m_HandHeldMovementMin == m_HandHeldMovementMax || m_HandHeldTimePerMeter <= 0.0f )
	   	{
			return;
		}
	    	
    	m_TimeDone += Time.deltaTime;
    	if(m_TimeDone >= m_TotalTime)
    	{
    		// SetupNewTarget resets the elapsed time, so the ratio is 0 on the switching frame and
    		// leftover time from the previous leg is dropped.
    		SetupNewTarget();		
    	}
    	
    	// A zero-length leg, where the same point is drawn twice, has zero duration and uses the
    	// end point directly.
    	float ratio = 1.0f;
    	if(m_TotalTime > 0.0f)
    	{
    		ratio = m_TimeDone/m_TotalTime;
    		ratio = EaseRatio(ratio);
    	}
    	
    	Vector3 t = Vector3.Lerp(m_LastTargetPos, m_CurTargetPos, ratio);	 
    	
        Vector3 currentPosition = transform.position;
        currentPosition += t.x * transform.right;
        currentPosition += t.y * transform.up;
        currentPosition += t.z * transform.forward;
        
        transform.position = currentPosition;
    }
    
    private void SetupNewTarget()
    {
    	m_LastTargetPos = m_CurTargetPos;
		m_CurTargetPos = GetRandomTargetPos();
	    m_TotalTime = Vector3.Distance(m_LastTargetPos, m_CurTargetPos) * m_HandHeldTimePerMeter;
		m_TimeDone = 0.0f;
    }
    
    private Vector3 GetRandomTargetPos()
    {
    	return  new Vector3
			    (
			    	UnityEngine.Random.Range(m_HandHeldMovementMin.x,m_HandHeldMovementMax.x),
			    	UnityEngine.Random.Range(m_HandHeldMovementMin.y,m_HandHeldMovementMax.y),
			    	UnityEngine.Random.Range(m_HandHeldMovementMin.z,m_HandHeldMovementMax.z)
			    );	    
    }

	#region Eases
	/// <summary>
	/// Smoothstep 3r² − 2r³ slows both ends of each leg: r = 0.25 gives 0.15625, r = 0.5 gives 0.5.
	/// </summary>
	private float EaseRatio(float aRatio)
    {
        return Mathf.Clamp01(aRatio * aRatio * (3.0f - 2.0f * aRatio));
    }
	#endregion
}
