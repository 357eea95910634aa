/*
 * A MonoSingleton subclass whose Init, Start and OnDestroy overrides are empty.
 */
using UnityEngine;
using BelmeZa;

public class GameplayManager : MonoSingleton<GameplayManager>
{
	protected override void Init()
	{
	}

	public void Start()
	{
	}

	protected override void OnDestroy()
	{
	}
}
