// Stand-in for the Unity engine's 3D physics queries: rays against the box colliders on active objects; no simulation.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// Distance along the (unit) ray to the surface, or a negative value for a miss.
		internal virtual float Host_Raycast(Vector3 aOrigin, Vector3 aDirection)
		{
			return -1f;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private Vector3 m_Size = Vector3.one;

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		// Slab test in the box's local space; a ray starting inside the box does not hit it, as in Unity.
		internal override float Host_Raycast(Vector3 aOrigin, Vector3 aDirection)
		{
			Vector3 lOrigin = transform.InverseTransformPoint(aOrigin);
			Vector3 lDirection = transform.InverseTransformPoint(aOrigin + aDirection) - lOrigin;
			float lEnter = float.NegativeInfinity;
			float lExit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float lMin = m_Center[i] - m_Size[i] * 0.5f;
				float lMax = m_Center[i] + m_Size[i] * 0.5f;
				if (Math.Abs(lDirection[i]) < 1e-9f)
				{
					if (lOrigin[i] < lMin || lOrigin[i] > lMax)
					{
						return -1f;
					}
					continue;
				}
				float lT1 = (lMin - lOrigin[i]) / lDirection[i];
				float lT2 = (lMax - lOrigin[i]) / lDirection[i];
				lEnter = Math.Max(lEnter, Math.Min(lT1, lT2));
				lExit = Math.Min(lExit, Math.Max(lT1, lT2));
			}
			return lEnter >= 0f && lEnter <= lExit ? lEnter : -1f;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Vector3 aOrigin, Vector3 aDirection, float aMaxDistance = float.PositiveInfinity, int aLayerMask = DefaultRaycastLayers)
		{
			return Raycast(aOrigin, aDirection, out RaycastHit lHit, aMaxDistance, aLayerMask);
		}

		// The nearest hit among the enabled colliders on active objects whose layer is in the mask.
		public static bool Raycast(Vector3 aOrigin, Vector3 aDirection, out RaycastHit aHitInfo, float aMaxDistance = float.PositiveInfinity, int aLayerMask = DefaultRaycastLayers)
		{
			aHitInfo = default(RaycastHit);
			Vector3 lDirection = aDirection.normalized;
			if (lDirection == Vector3.zero)
			{
				return false;
			}
			float lBest = aMaxDistance;
			foreach (Collider lCollider in Object.FindObjectsOfType<Collider>())
			{
				if (!lCollider.enabled || (aLayerMask & (1 << lCollider.gameObject.layer)) == 0)
				{
					continue;
				}
				float lDistance = lCollider.Host_Raycast(aOrigin, lDirection);
				if (lDistance >= 0f && lDistance <= lBest)
				{
					lBest = lDistance;
					aHitInfo = new RaycastHit { point = aOrigin + lDirection * lDistance, distance = lDistance, collider = lCollider };
				}
			}
			return aHitInfo.collider != null;
		}
	}
}
