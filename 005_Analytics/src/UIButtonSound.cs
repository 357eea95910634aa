using UnityEngine;
using BelmeZa;

public class UIButtonSound : MonoBehaviour
{
	/*Public members*/
	public ESounds m_SoundToPlay = ESounds.PLACEHOLDER_UI;
	
	/*Private members*/
	/*Unity functions*/
	/*Public methods*/
	public void PlaySound() 
	{
		// The enum name is the sound key, so renaming an ESounds value changes which sound plays.
		MonoSingleton<AudioManager>.Instance.PlaySound(m_SoundToPlay.ToString());
	}
}
