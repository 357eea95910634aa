using UnityEngine;
using BelmeZa;
using System.Collections.Generic;

public class CreditsList : ScriptableObject
{
	/*Public members*/
	public List<CreditPart> m_CreditsList = new List<CreditPart>();
	
	/*Private members*/
	/*Unity functions*/
	/*Public methods*/
	/*Private methods*/

	[System.Serializable]
	public struct CreditPart
	{
		public CreditPopup.ECreditsPart	CreditPartType;
		public string 					LocalisationString;
	}
}
