/*
 * Clears each listed Animator trigger when the state is entered, so an earlier trigger cannot
 * carry over into later transitions.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerResetter : StateMachineBehaviour
{
    public List<string> TriggerToResetOnEnter = new List<string>();
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        TriggerToResetOnEnter.ForEach((a) =>
        {
            animator.ResetTrigger(a);
        });
    }
}
