using UnityEngine;

/// <summary>
/// This class is the same as lookAtTargetOrienter, 
/// but an ocsilator will apply an animation to the target ori.
/// This ocsilator will add some dynamic to the camera making 
/// think it is in a shaking hand scenario
/// </summary>
public class LookAtTargetHandHeldOrienter : LookAtTargetOrienter
{
    public Vector3 m_HandHeldRotationMin;
    public Vector3 m_HandHeldRotationMax;
    /// <summary>
    /// Seconds per degree of swing; a 4 degree swing with 0.1 lasts 0.4 seconds.
    /// </summary>
    public float m_HandHeldTimePerDegree;

    //ocilator
    private Quaternion m_CurTargetOri;
    private Quaternion m_LastTargetOri;
    private float m_TotalTime;
    private float m_TimeDone;




    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
    public override void EnterUpdateOrientation()
    {
        //base class call
        base.EnterUpdateOrientation();
        
        //init ocilator
        m_CurTargetOri = Quaternion.identity;
        m_LastTargetOri = Quaternion.identity;
        // Starts from identity so the first swing begins at no offset.
        SetupNewTargetOri();

        //log
        if( m_HandHeldRotationMin == m_HandHeldRotationMax || m_HandHeldTimePerDegree <= 0 )
        {
            Debug.LogWarning("Cannot apply Handheld parameters (HandHeldRotationMin = HandHeldRotationMax or HandHeldTimePerDegree is < = 0.0f)." + 
                              "Review your params or simply use LookAtTargetOrienter.");
        }
    }

    public override void UpdateOrientation()
    {
        //target orientation
        base.UpdateOrientation();                           

        //check parameters
        if (m_HandHeldRotationMin == m_HandHeldRotationMax || m_HandHeldTimePerDegree <= 0)
        {
            // Equal min and max or a non-positive time per degree disables the shake entirely.
            return;
        }

        //apply handheld
        m_TimeDone += Time.deltaTime;
        if (m_TimeDone >= m_TotalTime)
        {
            // A new swing starts when the current one ends, so the motion never stops.
            SetupNewTargetOri();
        }

        float lRatio = 1;
        // A zero-length swing (identical random orientations) uses ratio 1 to avoid dividing by
        // zero.
        if( m_TotalTime > 0 )
        {
            lRatio = m_TimeDone / m_TotalTime;
            lRatio =  EaseRatio(lRatio);
        }

        Quaternion lHandHeldRot = Quaternion.Lerp(m_LastTargetOri, m_CurTargetOri, lRatio);
        // The shake is added on top of the look-at rotation set by the base class this frame.
        transform.rotation *= lHandHeldRot;

    }

    /// <summary>
    /// Ocilation method
    /// </summary>
    private void SetupNewTargetOri()
    {
        m_LastTargetOri = m_CurTargetOri;
        m_CurTargetOri = GetRandomTargetOri();
        //compute total time from the angle
        m_TotalTime = Quaternion.Angle(m_LastTargetOri, m_CurTargetOri) * m_HandHeldTimePerDegree;
        m_TimeDone = 0;
    }
    
    /// <summary>
    /// Returns a random orientation between the handheld min and max rotations
    /// </summary>
    /// <returns></returns>
    private Quaternion GetRandomTargetOri()
    {
        Vector3 lRot = new Vector3()
        {
            x = UnityEngine.Random.Range(m_HandHeldRotationMin.x, m_HandHeldRotationMax.x),
            y = UnityEngine.Random.Range(m_HandHeldRotationMin.y, m_HandHeldRotationMax.y),
            z = UnityEngine.Random.Range(m_HandHeldRotationMin.z, m_HandHeldRotationMax.z)
        };
        return Quaternion.Euler(lRot);
    }

    /// <summary>
    /// slow in and slow out easing functions
    /// </summary>
    /// <param name="aRatio"></param>
    /// <returns></returns>
    private float EaseRatio( float aRatio )
    {
        // Smoothstep: 0 maps to 0, 0.5 to 0.5 and 1 to 1, with zero speed at both ends.
        return Mathf.Clamp01( aRatio * aRatio * (3f - 2*aRatio) );
    }

}
