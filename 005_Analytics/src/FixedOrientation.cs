using UnityEngine;

/// <summary>
/// Orienter giving the camera a fixed orientation
/// </summary>
public class FixedOrientation : AbstractOrienter
{
    /// <summary>
    /// The camera orientation as euler angles
    /// </summary>
    public Vector3 orientation = new Vector3();

	//controlled transform
	private Transform mTransform;



	/// <summary>
	/// Transform cached because it is written on entry.
	/// </summary>
	public void Awake()
	{
		mTransform = transform;
	}

    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
   public override void EnterUpdateOrientation()
    {
        // The rotation is set only on entry; later updates leave it as is.
        SetRotation();
    }


    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
   public override void UpdateOrientation()
    {
    }

   private void SetRotation()
   {
       mTransform.rotation = Quaternion.Euler(orientation);
   }
}
