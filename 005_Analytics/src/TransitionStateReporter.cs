/*
 * When an animation ends, reports to TransitionManager which transition has finished, chosen by
 * the tag of the base layer's state. During a blend the next state's tag is used.
 */
using UnityEngine;
using BelmeZa;

public class TransitionStateReporter : MonoBehaviour
{
    private const string IN_TAG = "In";
    private const string OUT_TAG = "Out";

    /// <summary>
    /// Fetched in Awake, so OnAnimationEnd must not run before Awake.
    /// </summary>
    private Animator m_Animator;

    public void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    public void OnAnimationEnd()
    {
        // "In" is checked first, so a state tagged with both tags is reported as an in transition.
        if (m_Animator.RunningStateIsTag(0, IN_TAG))
        {
            onInTransitionDone();
        }
        else if (m_Animator.RunningStateIsTag(0, OUT_TAG))
        {
            onOutTransitionDone();
        }
        else
        {
            Debug.Log("Not supposed to happen");
        }
    }

    private void onInTransitionDone()
    {
        // The animator is registered before the done notification, so the manager can already use
        // it while handling the notification.
        MonoSingleton<TransitionManager>.Instance.SetTransitionAnimator(m_Animator);
        MonoSingleton<TransitionManager>.Instance.OnTransitionInDone();
    }

    private void onOutTransitionDone()
    {
        MonoSingleton<TransitionManager>.Instance.OnTransitionOutDone();
    }
}
