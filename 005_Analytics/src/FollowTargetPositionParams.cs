/*
 * Serializable settings for following a target object at an offset. Clone uses the copy
 * constructor to return a separate params object.
 */
using UnityEngine;

[System.Serializable]
public class FollowTargetPositionParams : AbstractCameraComponentParams
{
	public GameObject m_Target;
	public Vector3 m_OffsetFromTarget;
	public bool m_OffsetInWorldSpace = true;
	
    protected FollowTargetPositionParams(FollowTargetPositionParams aOther) : base(aOther) 
    {
        // Only the reference is copied, so the clone and the original point at the same target
        // GameObject.
        m_Target = aOther.m_Target;
        m_OffsetFromTarget = aOther.m_OffsetFromTarget;
        m_OffsetInWorldSpace = aOther.m_OffsetInWorldSpace;
    }    
    public override AbstractCameraComponentParams Clone() 
    { 
        return new FollowTargetPositionParams(this);  
    }
}
