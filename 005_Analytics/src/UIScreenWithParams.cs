/*
 * Base screen that stores the init object passed by the screen manager. It offers overridable
 * hooks for building child init info and handling string commands. For popups, PopupOut fires the
 * out trigger and stores a callback, which runs when the animator's notifier reports that the
 * animation has completed.
 */
using UnityEngine;
using BelmeZa;

public class UIScreenWithParams : UIScreen 
{
	private const string STR_POPUP_OUT = "PopupOut";

	/*Public members*/
	protected object m_InitInfo;
	public object InitInfo
	{
		get
		{
			return m_InitInfo;
		}
	}
	
	/*Private members*/
	public Animator 						m_PopupAnimator;
	private PopupAnimationNotifier  		m_PopupAnimationNotifier;
	/// <summary>
	/// Starts as a no-op so a completion event without a prior PopupOut call does not fail.
	/// </summary>
	private event System.Action 			m_PopupActionToExecuteOnOut = () => {return;};

	/*Unity functions*/
	/*Public methods*/
	
	public override void InitInfos(object initInfo)
	{
		m_InitInfo = initInfo;
	}
	
	public virtual object GenerateInitInfos(string aStr)
	{
		return null;
	}
	
	public virtual void ExecWithString(string aStr)
	{}

    private void Awake()
    {
		RegisterPopupAnimator();
	}

	public void RegisterPopupAnimator()
	{
		if(m_PopupAnimator == null)
		{
			return;
		}
	        
		m_PopupAnimationNotifier = m_PopupAnimator.GetComponent<PopupAnimationNotifier>();
		m_PopupAnimationNotifier.OnPopupOutCompleted += onPopupOutCompleted;
	}

	protected override void OnDestroy()
	{
		if(m_PopupAnimationNotifier == null)
		{
			return;
		}

		m_PopupAnimationNotifier.OnPopupOutCompleted -= onPopupOutCompleted;
		base.OnDestroy();
	}

	public void PopupOut(System.Action aCallback)
	{
		if(m_PopupAnimator == null)
		{
			Debug.LogWarning("PopupOut::m_PopupAnimator is null ; the screen trying to be closed isn't a popup");
			return;
		}

     	m_PopupAnimator.SetTrigger(STR_POPUP_OUT);
		// A later call replaces the stored callback, so only the latest one runs.
		m_PopupActionToExecuteOnOut = aCallback;
	}

	private void onPopupOutCompleted ()
	{
		m_PopupActionToExecuteOnOut.Invoke();
	}
}
