/*
 * Relays animator state enter and exit calls, with their layer index, to whatever handlers are
 * attached to two public delegates.
 */
using System;
using UnityEngine;

public class AnimatorStateChangeDispatcher : MonoBehaviour
{
    public void AnimatorStateEnter(int layerIndex)
    {
        OnAnimatorStateEnter(layerIndex);
    }

    public void AnimatorStateExit(int layerIndex)
    {
        OnAnimatorStateExit(layerIndex);
    }

    /// <summary>
    /// Empty defaults let the relays run before anything subscribes.
    /// </summary>
    public Action<int> OnAnimatorStateEnter = delegate(int a) { };
    public Action<int> OnAnimatorStateExit = delegate(int a) { };
}
