using UnityEngine;

using System.Collections.Generic;

public class ComicStripStruct
{
	/*Public members*/
	public List<EComicStrip> 				m_ComicStripToShow;
	/// <summary>
	/// Position in m_ComicStripToShow to display.
	/// </summary>
	public int m_IndexToShow;
	public System.Action 					m_ComicStripsEnded;

	/*Private members*/
	/*Unity functions*/
	/*Public methods*/
	/*Private methods*/
}
