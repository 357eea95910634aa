using UnityEngine;

/// <summary>
/// One entry of a cutscene's event list: CutsceneController.PlayEvent plays m_AnimName on
/// m_Object's animator; an empty name plays nothing.
/// </summary>
[System.Serializable]
public class CutsceneEvent
{
	public GameObject m_Object;
	public string m_AnimName;
}
