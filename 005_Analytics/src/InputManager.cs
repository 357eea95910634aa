/*
 * Creates a back-button watcher from a prefab at Start and forwards its presses to subscribers of
 * OnBackButtonPressed, one listener at a time.
 */
using UnityEngine;
using System;
using BelmeZa;

public class InputManager : MonoSingleton<InputManager> 
{
	public RData m_AndroidBackButtonWatcherRData;
	
	public event System.Action OnBackButtonPressed;

	GameObject m_BackButtonWatcher;

	protected override void OnDestroy ()
	{
		m_AndroidBackButtonWatcherRData = null;
		// The watcher outlives scene loads, so it goes with this manager.
		Destroy(m_BackButtonWatcher);

		base.OnDestroy ();
	}

	protected override void Init()
	{

	}

	protected void Start()
	{
		if (m_AndroidBackButtonWatcherRData != null)
		{
			GameObject backButtonWatcher = m_BackButtonWatcher = Instantiate(m_AndroidBackButtonWatcherRData.target) as GameObject;
			BackButtonWatcher watcher = backButtonWatcher.GetComponent<BackButtonWatcher>();
			if (watcher != null)
				watcher.OnBackButtonPressed += OnHandleBackButtonPressed;
		}
	}

	public void OnHandleBackButtonPressed()
	{
		if (OnBackButtonPressed != null)
		{
			// Only the most recently added listener runs: with A then B subscribed, B alone is
			// called, and A runs again once B unsubscribes.
			var numOfListeners = OnBackButtonPressed.GetInvocationList().Length;
			OnBackButtonPressed.GetInvocationList()[numOfListeners - 1].DynamicInvoke();
		}
	}
}
