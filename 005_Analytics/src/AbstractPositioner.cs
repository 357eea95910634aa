using UnityEngine;

/// <summary>
/// Abstract class for camera controller handling transfo of the camera
/// </summary>
public abstract class AbstractPositioner : AbstractCameraComponent
{
    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
    public virtual void EnterUpdatePosition()
    {
    }

    /// <summary>
    /// Called by the UpdateService after an entry and an update
    /// </summary>
    public virtual void UpdatePosition()
    {
    }

    /// <summary>
    /// Called on unregistered (used by mPositioners)
    /// </summary>
    public virtual void ExitUpdatePosition()
    {
    }
}
