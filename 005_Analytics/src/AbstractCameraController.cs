using UnityEngine;
using System.Collections.Generic;
using System.Runtime;

/// <summary>
/// The class is used as a facade for camera components that use all the same static variables.
/// Alter each enabled component in the adapted order
/// </summary>
public abstract class AbstractCameraController : MonoBehaviour
{
    /// <summary>
    /// Init each camera
    /// </summary>
    /// <param name="aParams"></param>
    public abstract void Init(List<AbstractCameraComponentParams> aParams);

    /// <summary>
    /// Called by the manager when the cameraController is added and pushed on top of th cameras
    /// It is called before the first UpdatePosition is called but after all the cameras controller have been called on theirs OnEntryPushCamera method
    /// </summary>
    public abstract void EnterUpdateController();

    /// <summary>
    /// Called by the manager at the end of its update
    /// </summary>
    public abstract void UpdateController();

    /// <summary>
    /// Called by the CameraManager before the first refresh of the camera
    /// </summary>
    public abstract void OnStartTransitionIn();

    /// <summary>
    /// Called by the CameraManager before the first refresh of the camera
    /// </summary>
    public abstract void OnStartTransitionOut();

    /// <summary>
    /// Called by the CameraManager before the first refresh of the camera
    /// </summary>
    public abstract void OnEndTransitionIn();

    /// <summary>
    /// Called by the CameraManager before the first refresh of the camera
    /// </summary>
    public abstract void OnEndTransitionOut();

    /// <summary>
    /// Called on unregsiter to do any cleanup
    /// </summary>
    public abstract void OnUnregisterController();
}
