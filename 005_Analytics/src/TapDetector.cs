/*
 * OnPointerDown raises TapDetected only while a static flag, shared by every instance and set by
 * ToggleFightInput, allows fight input.
 */
using System;
using UnityEngine;

public class TapDetector : MonoBehaviour
{
	public event Action TapDetected = delegate { };

    private static bool m_IsInputAllowed = true;

    public static void ToggleFightInput(bool aIsAllowed)
    {
        m_IsInputAllowed = aIsAllowed;
    }

	public void OnPointerDown()
	{
		if (m_IsInputAllowed)
        {
            TapDetected();            
        }
	}
}
