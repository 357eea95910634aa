using UnityEngine;

/// <summary>
/// Base for components that correct the camera after positioning and orienting.
/// </summary>
public abstract class AbstractCollider : AbstractCameraComponent
{

	public virtual void EnterUpdateCollision()
	{
	}
	
	public virtual void UpdateCollision()	
	{
	}

    /// <summary>
    /// Called on unregisterd (used by mColliders)
    /// </summary>
	public virtual void ExitUpdateCollision()
	{
	}

}
