/*
 * Serializable inspector settings describing how to switch to a named camera controller: blend
 * type, duration and easing.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CameraControllerTransition 
{
	public string m_ControllerName;
	
	public EBlendType m_BlendType;
	[Tooltip("Only used if BlendType not set to Cut")]
	public float m_TransitionDuration;
	[Tooltip("Only used if BlendType not set to Cut")]
	public EEasingMode m_TransitionEasingMode;
	[Tooltip("Only used if BlendType not set to Cut")]
	public EEasingFunctionType m_TransitionEasingFct;	
	[Tooltip("Only used if TransitionEasingFct is set to Power or Exponential")]	 
	public float m_EasingFunctionParam;
}
