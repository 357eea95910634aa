/*
 * Instantiates the content of each listed screen once at Init, keeps it inactive and alive across
 * scene loads, and hands it out by screen from an array indexed by the screen's integer value.
 */
using UnityEngine;
using System.Collections.Generic;

[FrimaManager()]
public class CustomScreenManager : BelmeZa.MonoSingleton<CustomScreenManager>
{
	#region Public Variables
	

	#endregion


	#region Public Functions
	
	/// <summary>
	/// Sized for 17 screens; a screen whose integer value is 17 or more would fall outside it.
	/// </summary>
	GameObject[] m_CachedScreenContents = new GameObject[17];
	public List<CustomScreenContent> m_ScreensToPrecache = new List<CustomScreenContent>();

	public GameObject GetScreenContent(EScreen aScreen)
	{
		GameObject go = m_CachedScreenContents[(int)aScreen];
		if (go == null)
		{
			Debug.LogError("Trying to find a screen content of " + aScreen.ToString() + " but it is missing @CustomScreenManager");
		}

		return go;
	}
	
	#endregion


	#region Private Functions

	protected override void Init()
	{
		initScreens();
	}

	void initScreens()
	{
		for (int i = 0; i < m_ScreensToPrecache.Count; i++)
		{
			initAScreen(m_ScreensToPrecache[i]);
		}
	}

	void initAScreen(CustomScreenContent aScreenContent)
	{
		// Instantiante that screen and cache it
		GameObject screenContent = Instantiate(aScreenContent.m_ContentRData.target as GameObject) as GameObject;
		screenContent.SetActive(false);

		DontDestroyOnLoad(screenContent);

		// A later entry for the same screen replaces the earlier one here.
		m_CachedScreenContents[(int)aScreenContent.m_Screen] = screenContent;
	}
	
	#endregion
}
