/*
 * Wraps one CameraControllerTransition in a ScriptableObject so it can be saved as an asset.
 */
using UnityEngine;

public class CameraControllerTransitionSO : ScriptableObject
{
    public CameraControllerTransition 		m_Transition;
}
