using UnityEngine;

/// <summary>
/// Orienter keeping the camera looking at a target
/// </summary>
public class LookAtTargetOrienter : AbstractOrienter
{
    public GameObject m_Target;
    public Vector3 m_TargetOffset;
    public Vector3 m_UmarakRTargetOffset;

    /// <summary>
    /// Approximately the time it will take to reach the target. A smaller value will reach the target faster.
    /// Set to -1 to disable the orientation damping(Orienter will follow its target 1:1)
    /// </summary>
    [Tooltip("Approximately the time it will take to reach the target. A smaller value will reach the target faster. Set to -1 to disable the orientation damping(Orienter will follow its target 1:1)")]
    public float m_DampingTimeToReachTarget = -1f;

    /// <summary>
    /// Optionally allows you to clamp the maximum speed. 
    /// Set to -1 to you don't want to clamp the maximum speed
    /// </summary>
    [Tooltip("Optionally allows you to clamp the maximum speed. Set to -1 to you don't want to clamp the maximum speed")]
    public float m_DampingMaxSpeed = -1f;

    public bool m_OffsetInWorldCoordinate;

    private Vector3 m_DampingCurVel;
    //Store prev forward vector for damping 
    private Vector3 m_PrevForward;

    

    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
    public override void EnterUpdateOrientation()
    {
       Vector3 lNewFwd = ComputeNewForward();
       // Entry sets the rotation with no damping and seeds the previous forward for later damping.
       transform.rotation = Quaternion.LookRotation(lNewFwd, m_Target.transform.up);
       m_PrevForward = lNewFwd;
    }


    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
    public override void UpdateOrientation()
    {
        Vector3 lNewFwd = ComputeNewForward();

        //apply damping and smooth camera movement
        lNewFwd = ApplyDamping(lNewFwd);


        // A null target here throws, even though the forward computation falls back to world
        // forward.
        transform.rotation = Quaternion.LookRotation(lNewFwd, m_Target.transform.up);
        m_PrevForward = lNewFwd;
    }

    /// <summary>
    /// Returns the direction from the camera to the offset target position
    /// </summary>
    /// <returns></returns>
    protected Vector3 ComputeNewForward()
    {
        Vector3 lRetFwd = Vector3.forward;
        if( m_Target != null )
        {
            Vector3 lTargetPos;
            if( m_OffsetInWorldCoordinate )
            {
                // In world mode the offset is added as is; otherwise it is measured along the
                // target's right, up and forward axes.
                lTargetPos = ( m_Target.transform.position + m_TargetOffset );
            }
            else
            {
                lTargetPos = m_Target.transform.position;
                lTargetPos += m_TargetOffset.x * m_Target.transform.right;
                lTargetPos += m_TargetOffset.y * m_Target.transform.up;
                lTargetPos += m_TargetOffset.z * m_Target.transform.forward;
            }
            // Not normalized; damping works on the raw vector from camera to aimed point.
            lRetFwd = lTargetPos - transform.position;
       }
        return lRetFwd;
    }

    /// <summary>
    /// Smooths the forward vector toward the new one
    /// </summary>
    /// <param name="aNewForward"></param>
    /// <returns></returns>
    private Vector3 ApplyDamping(Vector3 aNewForward)
    {
        // A damping time of zero or less turns damping off, so any negative value works like -1.
        if (m_DampingTimeToReachTarget <= 0)
        {
            return aNewForward;
        }
        else
        {
            if (m_DampingMaxSpeed <= 0)
            {
                // A max speed of zero or less means no speed clamp.
                return Vector3.SmoothDamp(m_PrevForward, aNewForward, ref m_DampingCurVel, m_DampingTimeToReachTarget);
            }
            else
            {
                return Vector3.SmoothDamp(m_PrevForward, aNewForward, ref m_DampingCurVel, m_DampingTimeToReachTarget, m_DampingMaxSpeed);
            }
        }
    }


}
