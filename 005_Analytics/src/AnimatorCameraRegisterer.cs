/*
 * Forwards camera transitions from Animator state machine callbacks to the CameraBlender on the
 * main camera. Each of the four callbacks passes its own configured transition to one shared
 * helper. That helper drops any transition whose controller name is null or empty, so a callback
 * can be left unset in the inspector.
 */
using UnityEngine;

public class AnimatorCameraRegisterer : StateMachineBehaviour
{
    public CameraControllerTransition m_OnStateMachineEnter;
    public CameraControllerTransition m_OnStateMachineExit;
    public CameraControllerTransition m_OnStateEnter;
    public CameraControllerTransition m_OnStateExit;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        RegisterCameraController(m_OnStateMachineEnter);
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        RegisterCameraController(m_OnStateMachineExit);
    }
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        RegisterCameraController(m_OnStateEnter);
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        RegisterCameraController(m_OnStateExit);
    }
    private void RegisterCameraController(CameraControllerTransition aTrans)
    {
        // A null or empty controller name means this callback has no transition, so the blender is
        // never touched.
        if (string.IsNullOrEmpty(aTrans.m_ControllerName))
        {
            return;
        }
        // The blender is looked up on Camera.main at each callback, not cached.
        CameraBlender blender = Camera.main.GetComponent<CameraBlender>();
        blender.AddCameraTransition(aTrans);
    }
}
