using UnityEngine;


/// <summary>
/// Positioner keeping the camera at an offset from a target,
/// with optional damping
/// </summary>
public class FollowTargetPosition : AbstractPositioner
{
    /// <summary>
    /// The camera pos offset from m_Target
    /// </summary>
    public Vector3 m_OffsetFromTarget = new Vector3();
    public bool m_OffsetInWorldSpace = true;

	//controlled transform
	private Transform mTransform;

    private FollowTargetPositionParams m_Params;

    public Vector3 m_UmarakTargetOffset = new Vector3(0, 0, 0);

    #region Damping params

    public GameObject m_Target;

    /// <summary>
    /// Approximately the time it will take to reach the target. A smaller value will reach the target faster.
    /// Set to -1 to disable the position damping(Positionner will follow its target 1:1)
    /// </summary>
    [Tooltip("Approximately the time it will take to reach the target. A smaller value will reach the target faster. Set to -1 to disable the position damping(Positionner will follow its target 1:1)")]
    public float m_DampingTimeToReachTarget = -1f;

    /// <summary>
    /// Optionally allows you to clamp the maximum speed. 
    /// Set to -1 to you don't want to clamp the maximum speed
    /// </summary>
    [Tooltip("Optionally allows you to clamp the maximum speed. Set to -1 to you don't want to clamp the maximum speed")]
    public float m_DampingMaxSpeed = -1f;

    private Vector3 m_PrevPos;
    private Vector3 m_DampingCurVel;


    #endregion

    public  AbstractCameraComponentParams Params
    {
        get
        {
            return m_Params;
        }
        set
        {
            // Values of any other params type are ignored and the current params kept.
            if ( value is FollowTargetPositionParams)
            {
                m_Params = (FollowTargetPositionParams)value;
            }
        }
    }

	public void Awake()
	{
		mTransform = transform;
	}
	

    /// <summary>
    /// Keeps the params if they are FollowTargetPositionParams
    /// </summary>
    /// <param name="aParams"></param>
    public override void Init(AbstractCameraComponentParams aParams = null)
    {
        if( aParams != null )
        {
            FollowTargetPositionParams lParams = aParams as FollowTargetPositionParams;
            if (lParams != null)
            {
                m_Params = lParams;
            }
        }
    }

	/// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
    public override void EnterUpdatePosition()
	{
		// Entry snaps to the target with no damping and seeds the previous position, so damping
		// starts from there.
		mTransform.position = ComputeNewPos();
        m_PrevPos = mTransform.position;
    }

    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
    public override void UpdatePosition()
	{
		Vector3 lPos = ComputeNewPos();

        //apply damping and smooth camera movement
        lPos = ApplyDamping(lPos);
		
        //set new position
        mTransform.position = lPos;

        // Stored so the next frame damps from the position actually used.
        m_PrevPos = lPos;
    }
	
	/// <summary>
	/// Return the new camera position
	/// </summary>
	/// <returns></returns>
	protected Vector3 ComputeNewPos()
	{
        // Without a target the camera is placed at the world origin.
        Vector3 lRetPos = Vector3.zero;
		if( m_Target != null )
		{
			lRetPos = m_Target.transform.position;
			//apply the offset in world space or in the coordinate space of the target
            if (m_OffsetInWorldSpace)
            {
                lRetPos.x += m_OffsetFromTarget.x;
                lRetPos.y += m_OffsetFromTarget.y;
                lRetPos.z += m_OffsetFromTarget.z;
            }
            else
            {
                // Local offset, e.g. (0, 2, -5) puts the camera 2 units above and 5 behind the
                // target.
                lRetPos += m_Target.transform.right   * m_OffsetFromTarget.x;
                lRetPos += m_Target.transform.up      * m_OffsetFromTarget.y;
                lRetPos += m_Target.transform.forward * m_OffsetFromTarget.z;
            }
		}
        return lRetPos;
	}

    /// <summary>
    /// Smooths the position toward the new one
    /// </summary>
    /// <param name="aNewPos"></param>
    private Vector3 ApplyDamping(Vector3 aNewPos)
    {
        // A damping time of zero or less makes the camera follow 1:1.
        if(m_DampingTimeToReachTarget <= 0 )
        {
            return aNewPos;
        }
        else
        {
            // Unlike the orienter, a max speed of exactly zero is passed on and clamps the speed
            // to zero; only negative values mean no clamp.
            if( m_DampingMaxSpeed < 0 )
            {
                return Vector3.SmoothDamp(m_PrevPos, aNewPos, ref m_DampingCurVel, m_DampingTimeToReachTarget);
            }
            else
            {
                return Vector3.SmoothDamp(m_PrevPos, aNewPos, ref m_DampingCurVel, m_DampingTimeToReachTarget, m_DampingMaxSpeed);
            }
        }
    }
}
