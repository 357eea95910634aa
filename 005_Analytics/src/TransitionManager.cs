/*
 * Runs full-screen transitions between scenes and screens. A DoTransition call records the target
 * scene, screen, init info and callback, then shows the DefaultTransition screen. The transition
 * animator is handed in through SetTransitionAnimator. Once the in-animation reports
 * OnTransitionInDone, a coroutine invokes the callback, loads the empty scene and then the target
 * scene, and shows the target screen. It then triggers the out-animation, unless a manual load
 * notification was requested, in which case ManualLoadCompletedNotification triggers it later.
 * OnTransitionOutDone hides the transition screen and raises OnTransitionFinished. All pending
 * targets live in shared fields, so one transition is expected at a time.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using System;

[FrimaManager]
public class TransitionManager : MonoSingleton<TransitionManager>
{
    private const string TRANSITION_OUT = "TranstionOut";

    protected override void Init() { }

    private Animator m_Animator;

    /// <summary>
    /// The animator is cleared after the out trigger fires, so a non-null value here means an
    /// earlier transition has not yet played its out-animation.
    /// </summary>
    public void SetTransitionAnimator(Animator aAnimator)
    {
        if(m_Animator != null)
        {
            Debug.LogWarning("Overwriting TransitionManager animator; are we playing 2 transitions at once ?");
        }
        m_Animator = aAnimator;
    }
    
    public void OnTransitionInDone()
    {
        StartCoroutine(OnTransitionInDoneCoroutine());
    }
    
    private IEnumerator OnTransitionInDoneCoroutine()
    {
        if (m_ScreenToLoad == null && m_SceneToLoad == null)
        {
            Debug.LogError("TransitionManager::OnTransitionInDone : no screen nor scene to load");
        }

        if (m_CallbackOnOut != null)
        {
            m_CallbackOnOut();
            m_CallbackOnOut = null;
        }

        // The empty scene is loaded before the target scene, each load awaited in turn, and both
        // finish before any screen is shown.
        if( m_SceneToLoad != null)
        {
            yield return ScreenManager.Instance.ChangeLevelWithoutTransition(ESceneMap.Value[EScene.EmptyScene]);

            yield return ScreenManager.Instance.ChangeLevelWithoutTransition(ESceneMap.Value[m_SceneToLoad.Value]);

            m_SceneToLoad = null;
        }

        if(m_ScreenToLoad != null)
        {
            yield return ScreenManager.Instance.ShowScreen(EScreenMap.Value[m_ScreenToLoad.Value].m_Screen, m_ScreenToLoadInitInfo, EScreenMap.Value[m_ScreenToLoad.Value].m_Layer);

            m_ScreenToLoad = null;
        }
        if(m_Animator != null)
        {
            // With aWaitForLoadNotification set, the animator is kept and the out trigger is left
            // to ManualLoadCompletedNotification.
            if(!m_WaitForLoadNotification)
            {
                m_Animator.SetTrigger(TRANSITION_OUT);
                m_Animator = null;
            }
        }
    }

    public void ManualLoadCompletedNotification()
    {
        // Does nothing unless a transition is waiting for this notification; clearing the flag
        // makes the out trigger fire only once.
        if ( m_Animator != null && m_WaitForLoadNotification)
        {
            m_WaitForLoadNotification = false;
            m_Animator.SetTrigger(TRANSITION_OUT);
            m_Animator = null;
        }
    }

    public void OnTransitionOutDone()
    {
        ScreenManager.Instance.HideScreen(m_TransitionScreen);
        m_TransitionScreen = null;

        if(OnTransitionFinished != null)
        {
            OnTransitionFinished();
        }
    }

    private UIScreen m_TransitionScreen;

    private EScreen? m_ScreenToLoad;
    private EScene? m_SceneToLoad;

    public delegate void TransitionFinished();
    public event TransitionFinished OnTransitionFinished;

    private Action m_CallbackOnOut;

    /// <summary>
    /// Unlike DoTransitionToSceneWithScreen, this leaves m_WaitForLoadNotification as it was.
    /// </summary>
    public void DoTransitionToScreen(EScreen aScreenToTransitionTo, Action aCallbackWhenInDone = null)
    {
        checkForNulls();

        m_SceneToLoad = null;

        m_ScreenToLoad = aScreenToTransitionTo;
        m_CallbackOnOut = aCallbackWhenInDone;
        m_ScreenToLoadInitInfo = null;

        startTransition();
    }

    public void DoTransitionToScene(EScene aSceneToShow, Action aCallbackWhenInDone = null)
    {
        checkForNulls();

        m_SceneToLoad = aSceneToShow;

        m_ScreenToLoad = null;
        m_CallbackOnOut = aCallbackWhenInDone;
        m_ScreenToLoadInitInfo = null;

        startTransition();
    }

    private object m_ScreenToLoadInitInfo;

    private bool m_WaitForLoadNotification;

    public void DoTransitionToSceneWithScreen(EScene? aSceneToShow, EScreen? aScreenToShow, Action aCallbackWhenInDone = null, object aInitInfo = null, bool aWaitForLoadNotification = false)
    {
        if(aSceneToShow == null && aScreenToShow == null)
        {
            Debug.LogWarning("Doing a transition to show no screen");
        }
        checkForNulls();
        
        m_SceneToLoad = aSceneToShow;
        m_ScreenToLoad = aScreenToShow;
        m_CallbackOnOut = aCallbackWhenInDone;
        m_ScreenToLoadInitInfo = aInitInfo;
        m_WaitForLoadNotification = aWaitForLoadNotification;

        startTransition();
    }

    private void startTransition()
    {
        // saveScreenRef receives the created transition screen so OnTransitionOutDone can hide it.
        ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.DefaultTransition].m_Screen, saveScreenRef,
                                          EScreenMap.Value[EScreen.DefaultTransition].m_Layer);
    }

    private void saveScreenRef(UIScreen aScreen)
    {
        if (m_TransitionScreen != null)
        {
            Debug.LogWarning("It seems another transition screen was already loaded");
        }
        m_TransitionScreen = aScreen;
    }

    /// <summary>
    /// Pending targets are cleared once loaded, so a leftover value points to a transition that has
    /// not reached its load step; this only logs and does not block.
    /// </summary>
    private void checkForNulls()
    {
        if (m_ScreenToLoad != null)
        {
            Debug.LogWarning("Shouldn't have a null screen to load here; are we transitioning during another transition ?");
        }
        if (m_SceneToLoad != null)
        {
            Debug.LogWarning("Shouldn't have a null scene to load here; are we transitioning during another transition ?");
        }
    }

}
