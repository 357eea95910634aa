using UnityEngine;

/// <summary>
/// Orient the camera to follow the orientation of the target
/// </summary>
public class FollowTargetOrientation : AbstractOrienter
{
	
	//controlled transform
	private Transform mTransform;
	
	//target to follow the orientation of
	public GameObject target;
	
	//offset for the desired orientation
    public Vector3 angleOffset = new Vector3();

	public void Awake()
	{
		mTransform = transform;
	}
	
    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
    public override void EnterUpdateOrientation()
    {
        // Without a target the camera gets the identity rotation.
        mTransform.rotation = ComputeNewOri();
    }
	
	
    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
    public override void UpdateOrientation()
    {
        mTransform.rotation = ComputeNewOri();
    }
	
	/// <summary>
	/// Return the orientation of the target with the angle offset applied
	/// </summary>
	/// <returns></returns>
	private Quaternion ComputeNewOri()
	{
		//make sure the cam is looking toward the target direction
		Quaternion lRetOri = Quaternion.identity;
		if( target != null )
		{
			lRetOri.SetLookRotation( target.transform.forward , target.transform.up);
			// The offset is applied in the target's local frame, after matching its facing.
			lRetOri *= Quaternion.Euler( angleOffset);
		}
		return lRetOri;
	}
}
