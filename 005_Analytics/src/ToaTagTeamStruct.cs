/*
 * Init data for the Toa popup: choices, per-button enabled flags, selection callback.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;
public class ToaTagTeamStruct 
{
	//list of available toa
	public List<ETOA> m_Toa;
	public List<bool> m_ToaStatus;
	
	public delegate void OnToaSelected(ETOA aToaId);
	
	public OnToaSelected m_CallbackOnToaSelected;
}
