using UnityEngine;

/// <summary>
/// Forwards this object's tag to the owner screen, letting one handler tell buttons apart.
/// </summary>
public class ScreenCallbackExecuter : MonoBehaviour 
{
	/*Public members*/
	public UIScreenWithParams m_ScreenCallbackOwner;

	/*Private members*/
	
	/*Unity functions*/
	/*Public methods*/
	/*Private methods*/
	public void ExecuteCallbackWithTag ()
	{
		m_ScreenCallbackOwner.ExecWithString(this.gameObject.tag);
	}
}
