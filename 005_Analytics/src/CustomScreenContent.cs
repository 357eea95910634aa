/*
 * Serializable pairing of a screen with the RData whose target is its content prefab.
 */
using UnityEngine;
using System;
using BelmeZa;

[Serializable]
public class CustomScreenContent
{
	#region Public variables
	
	public EScreen m_Screen;
	public RData m_ContentRData;

	#endregion


	#region Public functions & Properties
	
	#endregion
}
