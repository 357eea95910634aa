/*
 * Runs one instantiated cutscene: Awake saves the main camera's field of view and starts a
 * coroutine that loads an optional voice bank, then seeks the animation to m_AnimStartTime when
 * that is not zero. While active, Update forces the camera's field of view to m_CameraFOV, and
 * EndCutscene restores the saved value and raises OnCutsceneEnd once. Methods taking an
 * AnimationEvent or UnityEngine.Object match what Unity passes from animation clip events.
 */
using BelmeZa;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneController : MonoBehaviour
{
    const string BASE_PATH = "Audio/SoundBanks/VO/CutScene/";

    public ECutsceneId m_CutSceneName;
    public Transform m_CameraBone = null;
    public List<GameObject> m_Actors;
    public List<CutsceneEvent> m_Events;
    public float m_AnimStartTime = 0;

    [HideInInspector]
    public float m_CameraFOV = 0.0f;
    /// <summary>
    /// Saved in Awake so EndCutscene can restore it.
    /// </summary>
    float m_PreviousFOV = 0.0f;
    RData m_AudioBank;

    /// <summary>
    /// Makes OnCutsceneEnd fire once; OnDisable clears it so a re-enabled cutscene can end again.
    /// </summary>
    bool m_EndCutsceneCalled = false;
    Animator mAnimator;
    CameraBlender m_MainCameraBlender;

    /// <summary>
    /// Both actions start as empty lambdas so they can be invoked without a null check.
    /// </summary>
    public Action<AnimationEvent> OnCutsceneCustomAnimEvent = (AnimationEvent a) => { };
    public Action<CutsceneController> OnCutsceneEnd = (CutsceneController a) => { };

   
   
    void OnDisable()
    {
        m_EndCutsceneCalled = false;
    }

    /// <summary>
    /// aId must be a valid m_Events index; an empty animation name plays nothing.
    /// </summary>
    public void PlayEvent(int aId)
    {
        GameObject lObject = m_Events[aId].m_Object;
        if (m_Events[aId].m_AnimName != string.Empty)
        {
            lObject.GetComponent<Animator>().Play(m_Events[aId].m_AnimName);
        }
    }

    public void PlayAnim(AnimationEvent aEvent)
    {
        int id = aEvent.intParameter;
        // Ids at or past the actor count are ignored: with 3 actors, id 3 does nothing.
        if (m_Actors.Count > id)
        {
            m_Actors[id].GetComponent<Animator>().Play(aEvent.stringParameter);
        }
    }

    public void SetTrigger(AnimationEvent aEvent)
    {
        int id = aEvent.intParameter;
        if (m_Actors.Count > id)
        {
            m_Actors[id].GetComponent<Animator>().SetTrigger(aEvent.stringParameter);
        }
    }

    void Awake()
    {
        gameObject.SetActive(true);
        mAnimator = GetComponent<Animator>();
        m_AnimStartTime = 0;

        // Load soundbank
        StartCoroutine(LoadSoundBank());

        if (m_AnimStartTime != 0)
        {
            mAnimator.StopPlayback();
        }
        m_MainCameraBlender = Camera.main.GetComponent<CameraBlender>();
        m_PreviousFOV = Camera.main.fieldOfView;
        m_CameraFOV = m_PreviousFOV;
    }

    /// <summary>
    /// Waits for the audio manager and loads the bank only when a bank exists, then runs the start
    /// setup; with no bank the start setup runs at once.
    /// </summary>
    IEnumerator LoadSoundBank()
    {
        m_AudioBank = GetCutSceneVOSoundBank();

        if (!RData.IsNullOrEmpty(m_AudioBank))
        {
            // Polls once per frame until the audio manager singleton exists.
            while (!MonoSingleton<AudioManager>.IsInstantiated)
            {
                yield return new WaitForEndOfFrame();
            }

            // Voice plays with the fight's sounds, so the bank goes into their category.
            yield return MonoSingleton<AudioManager>.Instance.LoadSoundBanks(new List<RDataAndEnum<SoundCategory>> { new RDataAndEnum<SoundCategory> { m_RData = m_AudioBank, m_Enum = SoundCategory.CombatSFX } });
            OnARSoundBankLoaded(null);
        }
        else
        {
            // If no audio bank. Simply instantiate
            OnARSoundBankLoaded(null);
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// GetComponentsInChildren includes this object and skips inactive children, so actors hidden
    /// when this runs keep their speed.
    /// </summary>
    public void PauseAnimation()
    {
        mAnimator.speed = 0;
        Animator[] childAnimators = GetComponentsInChildren<Animator>();
        foreach (Animator childAnimator in childAnimators)
        {
            childAnimator.speed = 0;
        }
    }

    public void ResumeAnimation()
    {
        mAnimator.speed = 1;
        Animator[] childAnimators = GetComponentsInChildren<Animator>();
        foreach (Animator childAnimator in childAnimators)
        {
            childAnimator.speed = 1;
        }
    }

    void Update()
    {
        // Overrides any other change to the camera's field of view while this cutscene is active.
        Camera.main.fieldOfView = m_CameraFOV;
    }

    void OnDialogCompleted()
    {
        // Only the root animator is restarted, unlike ResumeAnimation, which also restarts
        // children.
        mAnimator.speed = 1;
    }

    void EndCutscene()
    {
        if (m_EndCutsceneCalled == false)
        {
            // Restored first because listeners of OnCutsceneEnd may deactivate and destroy this
            // object.
            Camera.main.fieldOfView = m_PreviousFOV;
            m_EndCutsceneCalled = true;
            OnCutsceneEnd(this);
        }
    }

    /// <summary>
    /// Returning null means no bank, so the coroutine skips both the wait and the load.
    /// </summary>
    protected virtual RData GetCutSceneVOSoundBank()
    {
        // Override this on derived classes to specify the vo bank
        return null;
    }

    void OnARSoundBankLoaded(SoundBankInfo aLoadedSoundBank)
    {
        gameObject.SetActive(true);

        if (m_AnimStartTime != 0)
        {
            // Needs at least one clip and a state named like the first clip; a start time of 2 s
            // in an 8 s clip gives normalized time 0.25, and layer -1 picks the first state with
            // that name.
            var clips = mAnimator.runtimeAnimatorController.animationClips;
            var clip = clips[0];

            float normalizedTime = m_AnimStartTime / clip.length;

            mAnimator.Play(clip.name, -1, normalizedTime);
        }
    }

    void OnDestroy()
    {
        // Unload the soundbank
        if (!RData.IsNullOrEmpty(m_AudioBank))
        {
            AudioManager.Instance.UnloadSoundBank(m_AudioBank);
        }
    }

    void RegisterCamera(UnityEngine.Object aCamTransitionSO)
    {
        CameraControllerTransitionSO lSO = aCamTransitionSO as CameraControllerTransitionSO;

        // Objects that are not camera transitions are ignored, as is every call when the main
        // camera had no CameraBlender.
        if (m_MainCameraBlender != null && lSO != null)
        {
            AbstractCameraController lCamCtrl = m_MainCameraBlender.AddCameraTransition(lSO.m_Transition);

            // For the controller named CutsceneCamera, both follow components are pointed at
            // m_CameraBone so the camera tracks that bone; both components must exist on the
            // returned controller.
            if (lCamCtrl != null && m_CameraBone != null && lSO.m_Transition.m_ControllerName == "CutsceneCamera")
            {
                FollowTargetPosition lPosCtrl = lCamCtrl.GetComponent<FollowTargetPosition>();
                lPosCtrl.m_Target = m_CameraBone.gameObject;

                FollowTargetOrientation lOriCtr = lCamCtrl.GetComponent<FollowTargetOrientation>();
                lOriCtr.target = m_CameraBone.gameObject;
            }
        }
    }

    void ActivateActor(int aActorID)
    {
        SetActiveActor(aActorID, true);
    }

    void DeactivateActor(int aActorID)
    {
        SetActiveActor(aActorID, false);
    }

    void SetActiveActor(int aActorID, bool aIsActive)
    {
        // Out-of-range actor ids are ignored, as in PlayAnim.
        if (m_Actors.Count > aActorID)
        {
            m_Actors[aActorID].SetActive(aIsActive);
        }
    }

    void MoveTo(string aVector3)
    {
        Vector3 vec3 = new Vector3();
        Function_Util.Parse(ref vec3, aVector3);
        transform.position = vec3;
    }

    void MoveToEnemyPos()
    {
        transform.position = MonoSingleton<BattleLoaderTemp>.Instance.CurrentEnemy.transform.position;
    }

    void MoveToPlayerPos()
    {
        transform.position = MonoSingleton<BattleLoaderTemp>.Instance.CurrentToa.transform.position;
    }

    void SendCustomAnimEvent(AnimationEvent aEvent)
    {
        OnCutsceneCustomAnimEvent(aEvent);
    }
}
