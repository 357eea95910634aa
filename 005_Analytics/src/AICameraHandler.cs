/*
 * Switches the main camera into a ranged-attack transition when the character's attack animator
 * value becomes a ranged attack, and back out when it stops being one. AnimatorStateEnter is the
 * entry point, and it reads through the animator that Start fetches.
 */
using UnityEngine;

public class AICameraHandler : MonoBehaviour 
{
	public CameraControllerTransitionSO m_RangeAttackCameraIn;
	public CameraControllerTransitionSO m_RangeAttackCameraOut;
	private int ID_Attack = Animator.StringToHash("ID_Attack");

	private CharacterAnimator 	m_Animator	= null;
	/// <summary>
	/// True from the in transition until the out transition, so each transition is pushed only once
	/// per change.
	/// </summary>
	private bool 				m_IsRangedCameraRegistered = false;
	
	// Use this for initialization
	void Start () 
	{
		m_Animator = GetComponent<CharacterAnimator>();
	}

    public void AnimatorStateEnter(int layerIndex)
    {
        if (!enabled)
            return;

		if(m_RangeAttackCameraIn == null || m_RangeAttackCameraOut == null)
		{
            return;
		}

		if(m_IsRangedCameraRegistered == false)
		{ 
			if(IsInRangedAttack())
			{
				Camera.main.GetComponent<CameraBlender>().AddCameraTransition(m_RangeAttackCameraIn.m_Transition);
				m_IsRangedCameraRegistered = true;
			}
		}
		else
		{
			if(IsInRangedAttack() == false)
			{
				Camera.main.GetComponent<CameraBlender>().AddCameraTransition(m_RangeAttackCameraOut.m_Transition);
				m_IsRangedCameraRegistered = false;
			}
		}
	}

	bool IsInRangedAttack()
	{
		return Combat_Util.IsRangedAttack((AttackID)m_Animator.GetInteger(ID_Attack));
	}
}
