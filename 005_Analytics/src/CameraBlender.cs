using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Takes camera orders and do blend
/// A single GameObject was used to do so because of pre-post step,it means update method returning the camera transform
/// Another strategy could have been to use a list of AbstractController and have a weight values to have the actual one
/// so do the interpolation after all the AbstractController are updated
/// </summary>
public class CameraBlender : MonoBehaviour
{
    /// <summary>
    /// One queued or active entry: the controller, its blend progress, its optional easing and
    /// whether position and rotation use spherical or linear interpolation.
    /// </summary>
    protected class CameraBlendSetup
    {
        public BlendData mBlendData;
        public Func<float, float> mEasingFct;
        public AbstractCameraController mCamCtrl;
        public bool mSlerpPos = true;
        public bool mSlerpOri = true;
    }

    //camera controllers added not yet treated
    protected Queue<CameraBlendSetup> m_CamCtrlsToAdd = new Queue<CameraBlendSetup>(); 

    //camera controllers currently blended, the last one is the current one
    protected List<CameraBlendSetup> mCurrenCamCtrls = new List<CameraBlendSetup>();      
    protected Transform mCameraTransform;

    /// <summary>
    /// Returns NULL if none
    /// </summary>
    public AbstractCameraController CurrentCameraController
    {
        get
        {
            if( mCurrenCamCtrls.Count == 0 )
            {
                return null;
            }
            // The newest entry is the current controller, even while it is still blending in.
            return mCurrenCamCtrls[mCurrenCamCtrls.Count - 1].mCamCtrl;
        }
    }

    /// <summary>
    /// Returns a list of the AbstractCameraController in blending.
    /// Returns an empty list if not AbstractCameraController is registered
    /// </summary>
    public List<AbstractCameraController> RegisteredCameraControllers
    {
        get 
        {
            List<AbstractCameraController> lRes = new List<AbstractCameraController>();
            foreach ( CameraBlendSetup lBlendSetup in mCurrenCamCtrls )
            {
                lRes.Add(lBlendSetup.mCamCtrl);
            }
            return lRes;
        }
    }

    /// <summary>
    /// Init param
    /// </summary>
    // Use this for initialization
	void Awake () 
    {
        // The transform is cached once because every culling pass writes to it.
        mCameraTransform = transform;
	}

    /// <summary>
    /// Main update step, called before the camera culls the scene
    /// </summary>
    void OnPreCull()
    {
        // Order matters: queued controllers are entered first so this frame's blend step and
        // update already include them.
        AddRequestedController();
        UpdateBlends();
        UpdateControllers();

    }

    /// <summary>
    /// Add any requested cameraController.
    /// Note:mutiple cameraController can be added.
    /// </summary>
    void AddRequestedController()
    {
        while( m_CamCtrlsToAdd.Count > 0 )
        {
            CameraBlendSetup lCurBlendSetup = m_CamCtrlsToAdd.Dequeue();
            // The controller is activated before it is entered, so its components run their enter
            // step on an active object.
            lCurBlendSetup.mCamCtrl.gameObject.SetActive(true);
            mCurrenCamCtrls.Add(lCurBlendSetup);
            lCurBlendSetup.mCamCtrl.EnterUpdateController();
        }
    }

    /// <summary>
    /// Update injected controllers Blends
    /// </summary>
    void UpdateBlends()
    {
        //from last to first added controller
        for( int liIndex = mCurrenCamCtrls.Count - 1 ; liIndex >= 0 ; liIndex-- )
        {
           CameraBlendSetup lCurBlendSetup = mCurrenCamCtrls[liIndex];
            // Only entries still blending are processed; a finished entry is skipped without
            // starting any transition events.
            if ( lCurBlendSetup.mBlendData.BlendRatio < 1 )
            {
                CameraBlendSetup lPrevBlendSetup = null;
                //check for the previous controller
                if ( liIndex > 0 )
                {
                    // The previous entry is the one this entry blends away from.
                    lPrevBlendSetup = mCurrenCamCtrls[liIndex-1];
                }

                //if the blend was 1 no start event was sent
                if ( lCurBlendSetup.mBlendData.BlendRatio == 0 )
                {
                    //for the previous camCtrl
                    if( lPrevBlendSetup!= null )
                    {
                        lPrevBlendSetup.mCamCtrl.OnStartTransitionOut();
                    }
                    //for the next CamCtrl
                    lCurBlendSetup.mCamCtrl.OnStartTransitionIn();
                }

                //animate Blend
                lCurBlendSetup.mBlendData.UpdateBlend();
                //if the blend is finished
                if ( lCurBlendSetup.mBlendData.BlendRatio >= 1 )
                {
                    //for the previous cameraCtrl
                    if (lPrevBlendSetup != null)
                    {
                        lPrevBlendSetup.mCamCtrl.OnEndTransitionOut();
                    }
                    //for the next CamCtrl
                    lCurBlendSetup.mCamCtrl.OnEndTransitionIn();

                    // Once an entry finishes, every older entry below it no longer contributes and
                    // is unregistered and destroyed, so index 0 becomes the finished entry.
                    while( mCurrenCamCtrls[0] != lCurBlendSetup )
                    {
                        //remove the enabled controller (curBlend is the first one if 1)
                        CameraBlendSetup lBlend = mCurrenCamCtrls[0];
                        mCurrenCamCtrls.RemoveAt(0);
                        lBlend.mCamCtrl.OnUnregisterController();
                        Destroy(lBlend.mCamCtrl.gameObject);
                    }
                    // Stops the scan because the list was shortened and all older entries are
                    // already gone.
                    break;//exit the loop
                }
                //don't break to update
            }
        }
    
    }

    /// <summary>
    /// Starts from the oldest controller's transform and folds each newer one in with its own eased
    /// ratio, so the newest entry weighs most as its ratio reaches 1.
    /// </summary>
    protected void UpdateControllers()
    {
        if( mCurrenCamCtrls.Count > 0 )
        {
            //apply the first controller to update the interpolation
            CameraBlendSetup lCurBlendSetup = mCurrenCamCtrls[0];
            AbstractCameraController  lCurBlendCamCtrl = lCurBlendSetup.mCamCtrl;
            if( lCurBlendCamCtrl != null )
            {
                //if there is only one controller (cut) or the next blend controller is a cross fade
                if (mCurrenCamCtrls.Count == 1 ||
                    mCurrenCamCtrls[1].mBlendData.BlendType == EBlendType.CROSSFADE ||
                    mCurrenCamCtrls[1].mBlendData.BlendType == EBlendType.FADE_OUT
                    )
                {
                    // The oldest controller is updated only if nothing blends in or the next blend
                    // is a crossfade or fade out; otherwise it stays frozen during the blend.
                    lCurBlendCamCtrl.UpdateController();
                }
                Transform lCurCamCtrlTransform = lCurBlendCamCtrl.transform;
                Vector3 lPos = lCurCamCtrlTransform.position;
                Quaternion lRot = lCurCamCtrlTransform.rotation;
                //blend with following controller
                for (int liCtrl = 1; liCtrl < mCurrenCamCtrls.Count ; liCtrl++)
                {
                    lCurBlendSetup = mCurrenCamCtrls[liCtrl];
                    lCurBlendCamCtrl = lCurBlendSetup.mCamCtrl;
                    if (lCurBlendCamCtrl != null )
                    {
                        //if the controller is a fade out, dont treat it until it reached the end
                        if (lCurBlendSetup.mBlendData.BlendType != EBlendType.FADE_OUT || 
                            lCurBlendSetup.mBlendData.BlendRatio >= 1.0f)
                        {
                            // A fade-out controller is not updated until its ratio reaches 1.
                            lCurBlendCamCtrl.UpdateController();
                        }
                        lCurCamCtrlTransform = lCurBlendCamCtrl.transform;
                        float lRatio = lCurBlendSetup.mBlendData.BlendRatio;
                        if( lCurBlendSetup.mEasingFct != null )
                        {
                            // The easing function reshapes the raw ratio, e.g. a raw 0.5 can
                            // become 0.25 with a quadratic ease.
                            lRatio = lCurBlendSetup.mEasingFct(lRatio);
                        }
                        if( lCurBlendSetup.mSlerpPos )
                        {
                            lPos = Vector3.Slerp(lPos, lCurCamCtrlTransform.position, lRatio);
                        }
                        else
                        {
                            lPos = Vector3.Lerp(lPos, lCurCamCtrlTransform.position, lRatio);
                        }
                        if (lCurBlendSetup.mSlerpOri)
                        {
                            lRot = Quaternion.Slerp(lRot, lCurCamCtrlTransform.rotation, lRatio);
                        }
                        else
                        {
                            lRot = Quaternion.Lerp(lRot, lCurCamCtrlTransform.rotation, lRatio);
                        }
                    }
                }
                //update camera transform
                mCameraTransform.position = lPos;
                // With an empty list the camera transform is left untouched.
                mCameraTransform.rotation = lRot;
            }
        }
    }

    //a method for creating this : 
    //a gameobject for housing all the components. Housing components in a gameobject will preserve transforms and scripting variables.
    //make that game object with the appropriate components a prefab.
    public AbstractCameraController AddCameraTransition(GameObject aCamCtrlPrefab, EBlendType aBlendType = EBlendType.CROSSFADE, float aBlendDuration = 0,Func<float,float> aEasingFct = null,bool aSlerpPos = true , bool aSlerpOri = true)
    {
        // Returns null on a null prefab, a COUNT blend type, or a failed creation; only a created
        // controller is queued.
        AbstractCameraController lRetCtrl = null;
        //param check
        if ( aCamCtrlPrefab != null && aBlendType != EBlendType.COUNT )
        {
            //check prefab
            AbstractCameraController lPrefabCtrl = aCamCtrlPrefab.GetComponent<AbstractCameraController>();
            if ( lPrefabCtrl == null )
            {
                Debug.LogError("Could not find prefab AbstractCameraController");
            }
            else
            {
                //add new controllor
                lRetCtrl = CameraControllerFactory.Instance.CreateController(lPrefabCtrl);
                if ( lRetCtrl == null )
                {
                    Debug.LogError("Could not create new controller");
                }
                else
                {
                    //store data
                    CameraBlendSetup lCurBlendSetup = CreateBlendSetup(lRetCtrl, aBlendType, aBlendDuration,aEasingFct, aSlerpPos, aSlerpOri);
                    // Queued only; the controller joins the blend at the next culling pass.
                    m_CamCtrlsToAdd.Enqueue(lCurBlendSetup);
                }
            }
        }
        return lRetCtrl;
    }

    /// <summary>
    /// Same as the prefab overload but the factory resolves the controller by name; a null or empty
    /// name returns null.
    /// </summary>
    public AbstractCameraController AddCameraTransition(string aCamPrefabName, EBlendType aBlendType = EBlendType.CROSSFADE, float aBlendDuration = 0, Func<float, float> aEasingFct = null,bool aSlerpPos = true,bool aSlerpOri = true)
    {
        AbstractCameraController lRetCtrl = null;
        //param check
        if (!String.IsNullOrEmpty(aCamPrefabName) && aBlendType != EBlendType.COUNT)
        {
            //add new controllor
            lRetCtrl = CameraControllerFactory.Instance.CreateController(aCamPrefabName);
            if (lRetCtrl == null)
            {
                Debug.LogError("Could not create new controller");
            }
            else
            {
                CameraBlendSetup lCurBlendSetup = CreateBlendSetup(lRetCtrl, aBlendType, aBlendDuration, aEasingFct, aSlerpPos, aSlerpOri);
                m_CamCtrlsToAdd.Enqueue(lCurBlendSetup);
            }
        }
        return lRetCtrl;
    }

    public AbstractCameraController AddCameraTransition(CameraControllerTransition aTrans)
    {
        // Always uses spherical interpolation for both position and rotation.
        return AddCameraTransition(aTrans.m_ControllerName, 
                                   aTrans.m_BlendType, 
                                   aTrans.m_TransitionDuration,
                                   EasingFunctionFactory.GetEasingFunction(aTrans.m_TransitionEasingFct, aTrans.m_TransitionEasingMode, aTrans.m_EasingFunctionParam, null),
                                   true,
                                   true);
    }

    protected CameraBlendSetup CreateBlendSetup(AbstractCameraController aCtrl, EBlendType aBlendType, float aBlendDuration, Func<float, float> aEasingFct,bool aSlerpPos, bool aSlerpOri)
    {
        CameraBlendSetup lRetBlendSetup = new CameraBlendSetup();
        lRetBlendSetup.mCamCtrl = aCtrl;
        // A cut or a duration of zero or less becomes a cut with no easing, and spherical
        // interpolation is kept as default.
        if (aBlendType == EBlendType.CUT || aBlendDuration <= 0 )
        {
            //cut by default
            lRetBlendSetup.mBlendData = new BlendData(EBlendType.CUT, 0);
            lRetBlendSetup.mEasingFct = null;
        }
        else
        {
            lRetBlendSetup.mBlendData = new BlendData(aBlendType, aBlendDuration);
            lRetBlendSetup.mEasingFct = aEasingFct;
            lRetBlendSetup.mSlerpPos = aSlerpPos;
            lRetBlendSetup.mSlerpOri = aSlerpOri;
        }
        return lRetBlendSetup;
    }
   
   
}
