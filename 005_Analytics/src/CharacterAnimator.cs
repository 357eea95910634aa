/*
 * Wraps the Animator on the same GameObject so other components can read and write its parameters
 * by name or hash, and can check the running state's tag through Function_Util. The Animator is
 * fetched in Start, so calls made before Start has run hit a null reference. Five parameter hashes
 * are cached and can be mapped back to fixed labels.
 */
using UnityEngine;

public class CharacterAnimator : MonoBehaviour 
{
	private Animator m_Animator;

	/// <summary>
	/// Computed once per instance with Animator.StringToHash, the same ids the Animator uses for
	/// these parameter names.
	/// </summary>
	private int ID_Attack			= Animator.StringToHash("ID_Attack");
	private int ID_Block			= Animator.StringToHash("ID_Block");
	private int ID_Hurt				= Animator.StringToHash("ID_Hurt");
	/// <summary>
	/// Hashes "PowerCurve", so it addresses the Animator parameter of that name.
	/// </summary>
	private int ID_Power			= Animator.StringToHash("PowerCurve");
	private int ID_UmarakDefeated	= Animator.StringToHash("UmarakDefeatedId");

	void Start ()
	{
		m_Animator = GetComponent<Animator>();
	}

	public void SetInteger(int aId, int aValue)
	{
		m_Animator.SetInteger(aId, aValue);
	}

	public void SetTrigger(string aId)
	{
		m_Animator.SetTrigger(aId);
	}

	public void ResetTrigger(string aId)
	{
		m_Animator.ResetTrigger(aId);
	}

	public void SetFloat(int aId, float aValue)
	{
		m_Animator.SetFloat(aId, aValue);
	}

	public void SetBool(string aId, bool aValue)
	{
		m_Animator.SetBool(aId, aValue);
	}

	public void SetBool(int aId, bool aValue)
	{
		m_Animator.SetBool(aId, aValue);
	}
	public bool GetBool(int aId)
	{
		return m_Animator.GetBool(aId);
	}

	public bool GetBool(string aId)
	{
		return m_Animator.GetBool(aId);
	}

	public bool RunningStateIsTag(int aLayerIndex, string aTag)
	{
		return Function_Util.RunningStateIsTag(m_Animator, aLayerIndex, aTag);
	}

	public int GetInteger(int aId)
	{
		return m_Animator.GetInteger(aId);
	}
	
	public float GetFloat(int aId)
	{
		return m_Animator.GetFloat(aId);
	}

	private string	GetStringFromHash(int aHash)
	{
		// Unknown hashes fall through to string.Empty.
		if(aHash == ID_Attack)			return "ID_Attack";
		if(aHash == ID_Hurt)			return "ID_Hurt";
		if(aHash == ID_Block)			return "ID_Block";
		if(aHash == ID_Power)			return "ID_Power";
		if(aHash == ID_UmarakDefeated)	return "ID_UmarakDefeated";
		return string.Empty;
	}
} 
