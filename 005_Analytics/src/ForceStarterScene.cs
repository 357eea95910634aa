/*
 * Holds a scene name in a MonoSingleton subclass whose Init does nothing.
 */
using BelmeZa;

using UnityEngine;

public class ForceStarterScene : MonoSingleton<ForceStarterScene> 
{
    public string m_ForceSceneToLoad;
	protected override void Init()
	{}
}
