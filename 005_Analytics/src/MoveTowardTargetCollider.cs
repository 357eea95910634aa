using UnityEngine;

/// <summary>
/// Class keeping the camera at distance fromthe target at any cost
/// </summary>
public class MoveTowardTargetCollider : AbstractCollider
{
	private Transform mTransform;
	
	public GameObject target;

	public void Awake()
	{
		mTransform = transform;
	}
	
	public override void EnterUpdateCollision ()
	{
	}
	
	/// <summary>
	/// Moves the camera toward the target when something stands between them
	/// </summary>
	public override void UpdateCollision()	
	{
		// Without a target the camera is never moved.
		if( target != null )
		{
			//check if raycast from the target to the camera hit something 
			Vector3 lheroPosition =target.transform.position;
			// The ray runs from the target toward the camera with exactly the camera distance, so
			// only hits between them count.
			Vector3 lPosToCam = mTransform.position - lheroPosition;
			RaycastHit lHitInfo;
			//ray to test impact
			if ( Physics.Raycast(lheroPosition, lPosToCam,out lHitInfo, lPosToCam.magnitude) )
			{                                    
				//move the camera toward the target
				mTransform.position = lHitInfo.point;
			}	
		}
	}
}
