using UnityEngine;

/// <summary>
/// Base class for each camera component
/// </summary>
public abstract class AbstractCameraComponent : MonoBehaviour
{
    /// <summary>
    /// Init the component with its optional params
    /// </summary>
    /// <param name="aParam"></param>
    public virtual void Init(AbstractCameraComponentParams aParam = null)
    {

    }

    /// <summary>
    /// Called when the transition toward the owning controller starts
    /// </summary>
    public virtual void OnStartTransitionIn()
    {

    }

    /// <summary>
    /// Called when the transition away from the owning controller starts
    /// </summary>
    public virtual void OnStartTransitionOut()
    {

    }
    
    /// <summary>
    /// Called when the transition toward the owning controller ends
    /// </summary>
    public virtual void OnEndTransitionIn()
    {

    }

    /// <summary>
    /// Called when the transition away from the owning controller ends
    /// </summary>
    public virtual void OnEndTransitionOut()
    {

    }
}
