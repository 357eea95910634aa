// Stand-in for the Unity engine's Camera: a projection from its transform and the screen; Render only clears the target.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 aOrigin, Vector3 aDirection)
		{
			origin = aOrigin;
			direction = aDirection.normalized;
		}
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	public sealed class Camera : Behaviour
	{
		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private float m_NearClipPlane = 0.3f;
		[SerializeField] private bool m_Orthographic;
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private float m_Depth;
		[SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] private Color m_BackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		[NonSerialized] private RenderTexture m_TargetTexture;

		// The first enabled camera tagged MainCamera, as Unity finds it.
		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}

		// Enabled cameras on active objects, by depth.
		public static Camera[] allCameras
		{
			get { return FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.m_Depth).ToArray(); }
		}

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

		public int pixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
		public int pixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// Half the view's height at distance 1 (perspective) or in world units (orthographic).
		private float HalfHeight(float aDistance)
		{
			return m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * aDistance;
		}

		// aPosition.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 aPosition)
		{
			float lHalfHeight = HalfHeight(aPosition.z);
			Vector3 lLocal = new Vector3((aPosition.x / pixelWidth * 2f - 1f) * lHalfHeight * aspect, (aPosition.y / pixelHeight * 2f - 1f) * lHalfHeight, aPosition.z);
			return transform.position + transform.rotation * lLocal;
		}

		public Ray ScreenPointToRay(Vector3 aPosition)
		{
			Vector3 lNear = ScreenToWorldPoint(new Vector3(aPosition.x, aPosition.y, m_NearClipPlane));
			return new Ray(lNear, m_Orthographic ? transform.rotation * Vector3.forward : lNear - transform.position);
		}

		// Nothing is drawn; the target (or nothing, for the screen) is cleared as the clear flags say.
		public void Render()
		{
			if (m_TargetTexture != null && (m_ClearFlags == CameraClearFlags.SolidColor || m_ClearFlags == CameraClearFlags.Skybox))
			{
				m_TargetTexture.Host_Fill(m_BackgroundColor);
			}
		}
	}
}
