using UnityEngine;

/// <summary>
/// Abstract class for camera controller handling transfo of the camera
/// </summary>
public abstract class AbstractOrienter : AbstractCameraComponent
{
    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
	public virtual void EnterUpdateOrientation()
	{
	}


    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
	public virtual void UpdateOrientation()
	{
	}
	
	/// <summary>
    /// Called on unregistered
	/// </summary>
	public virtual void ExitUpdateOrientation()
	{
	}
}
