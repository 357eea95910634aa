using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The camera controller
/// </summary>
public class CameraController : AbstractCameraController
{
    protected AbstractCameraComponent[] mCamCtrlComponent;
    protected AbstractPositioner[] mPositioners;
    protected AbstractOrienter[] mOrienters;

	protected AbstractCollider[] mColliders;

    /// <summary>
    /// Find the referenced camera
    /// </summary>
    public void Awake()
    {
        // The general component list is used for Init and transition events; the three typed lists
        // drive the enter, update and exit steps.
        mCamCtrlComponent = GetComponents<AbstractCameraComponent>();
        mPositioners = GetComponents<AbstractPositioner>();
        mOrienters = GetComponents<AbstractOrienter>();
		mColliders = GetComponents<AbstractCollider>();
    }
	
	/// <summary>
	/// Init each camera component
	/// </summary>
	/// <param name="aParams"></param>
	public override void Init(List<AbstractCameraComponentParams> aParams)
	{
        //if the number of param is not the same, dont do the init. 
        if( aParams != null && aParams.Count != mCamCtrlComponent.Length )
        {
            // On a count mismatch nothing is initialised, so components keep any previous params.
            return;
        }
		for (int liComponent = 0; liComponent < mCamCtrlComponent.Length; ++liComponent )
		{
            if( aParams == null || aParams[liComponent] == null )
            {
                // A null list or a null entry initialises that component without params.
                mCamCtrlComponent[liComponent].Init();  //set params to null
            }
            else
            {
                // Each component gets its own clone, so the shared list is never changed through a
                // component.
                mCamCtrlComponent[liComponent].Init(aParams[liComponent].Clone());  
            }
		}
	}

    /// <summary>
    /// Called by the manager when the cameraController is added and pushed on top of th cameras
    /// It is called before the first UpdatePosition is called but after all the cameras controller have been called on theirs OnEntryPushCamera method
    /// </summary>
    public override void EnterUpdateController()
    {
        // Positioners run before orienters and colliders so aiming uses the new position and
        // collision sees both.
        if (mPositioners != null && mPositioners.Length > 0)
        {
            foreach (AbstractPositioner lPositioner in mPositioners)
            {
                lPositioner.EnterUpdatePosition();
            }
        }
        if (mOrienters != null && mOrienters.Length > 0)
        {
            foreach (AbstractOrienter lOrienter in mOrienters)
            {
                lOrienter.EnterUpdateOrientation();
            }
        }
		if( mColliders != null && mColliders.Length > 0 )
		{
			foreach (AbstractCollider lCollider in mColliders )
			{
				lCollider.EnterUpdateCollision();
			}
		}
    }

    /// <summary>
    /// Called by the manager after an entry and an update
    /// </summary>
    public override void UpdateController()
    {
        //update positioners
        if (mPositioners != null && mPositioners.Length > 0)
        {
            // Same order as on entry: place, then aim, then collide.
            foreach (AbstractPositioner lPositioner in mPositioners)
            {
                lPositioner.UpdatePosition();
            }
        }
        //update orienters
        if (mOrienters != null && mOrienters.Length > 0)
        {
            foreach (AbstractOrienter lOrienter in mOrienters)
            {
                lOrienter.UpdateOrientation();
            }
        }
		//update colliders
		if( mColliders != null && mColliders.Length > 0 )
		{
			foreach (AbstractCollider lCollider in mColliders )
			{
				lCollider.UpdateCollision();
			}
		}
    }

    /// <summary>
    /// Called by the CameraManager before the first refresh 
    /// </summary>
    public override void OnStartTransitionIn()
    {
        if (mCamCtrlComponent != null && mCamCtrlComponent.Length > 0)
        {
            foreach (AbstractCameraComponent lComponent in mCamCtrlComponent)
            {
                lComponent.OnStartTransitionIn();
            }
        }
    }



    /// <summary>
    /// Called by the CameraManager before the first refresh 
    /// </summary>
    public override void OnStartTransitionOut()
    {
        if (mCamCtrlComponent != null && mCamCtrlComponent.Length > 0)
        {
            foreach (AbstractCameraComponent lComponent in mCamCtrlComponent)
            {
                lComponent.OnStartTransitionOut();
            }
        }
    }



    /// <summary>
    /// Called by the CameraManager before the first refresh 
    /// </summary>
    public override void OnEndTransitionIn()
    {
        if (mCamCtrlComponent != null && mCamCtrlComponent.Length > 0)
        {
            foreach (AbstractCameraComponent lComponent in mCamCtrlComponent)
            {
                lComponent.OnEndTransitionIn();
            }
        }
    }

    /// <summary>
    /// Called by the CameraManager before the first refresh 
    /// </summary>
    public override void OnEndTransitionOut()
    {
        if (mCamCtrlComponent != null && mCamCtrlComponent.Length > 0)
        {
            foreach (AbstractCameraComponent lComponent in mCamCtrlComponent)
            {
                lComponent.OnEndTransitionOut();
            }
        }
    }

    /// <summary>
    /// Called by the CameraBlender 
    /// </summary>
    public override void OnUnregisterController()
    {
        // Exit steps follow the same order as entry steps.
        if( mPositioners != null && mPositioners.Length > 0 )
        {
            foreach( AbstractPositioner lPositioner in mPositioners )
            {
                lPositioner.ExitUpdatePosition();
            }
        }
        if( mOrienters != null && mOrienters.Length > 0 )
        {
            foreach (AbstractOrienter lOrienter in mOrienters )
            {
                lOrienter.ExitUpdateOrientation();
            }
        }
		if( mColliders != null && mColliders.Length > 0 )
		{
			foreach (AbstractCollider lCollider in mColliders )
			{
				lCollider.ExitUpdateCollision();
			}
		}     
    }
}
