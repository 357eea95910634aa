/*
 * Keeps the horizontal view width of a reference aspect ratio. It converts a vertical FOV authored
 * for that ratio into the vertical FOV that gives the same horizontal FOV at the camera's current
 * aspect, and applies it once in Awake.
 */
using UnityEngine;

public class FixedHorizontalFOV : MonoBehaviour
{
	public float m_RefVerticalFOV = 60.0f;
	public float m_RefWidth = 16.0f;
	public float m_RefHeight = 9.0f;
	
	private Camera m_Camera;
	private float m_RefAspectRatio;
	
	private void Awake ()
	{
		m_Camera = GetComponent<Camera>();
		m_RefAspectRatio = m_RefWidth / m_RefHeight;
		m_Camera.fieldOfView = ConvertVerticalFOV(m_RefVerticalFOV);
	}
	
	public float ConvertVerticalFOV (float aVerticalFOV)
	{
		float horizFOV = CameraUtil.GetHorizFOV(aVerticalFOV, m_RefAspectRatio);
		return CameraUtil.GetVerticalFOV(horizFOV, m_Camera.aspect);
	}
}
