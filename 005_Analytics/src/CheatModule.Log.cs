using UnityEngine;

public partial class CheatModule
{
	/// <summary>
	/// "Toggle log" entry: switches the engine's log output on or off.
	/// </summary>
	private void OnToggleLog(bool aIsActive)
	{
		UnityEngine.Debug.unityLogger.logEnabled = aIsActive;
	}
}
