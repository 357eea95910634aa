using UnityEngine;

public class NextComicStripShower : MonoBehaviour
{
	/*Public members*/
	public ComicStripsScreen m_ComicStripsScreen;
	
	/*Private members*/
	/*Unity functions*/
	/*Public methods*/
	/*Private methods*/
	public void NextComicStrip()
	{//Called via unity reference
		// Wired from a UI event in the scene, so the method must stay public.
		m_ComicStripsScreen.ShowNextComicStrip();
	}
}
