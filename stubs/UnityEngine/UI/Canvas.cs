// Stand-in for the Unity engine's Canvas, CanvasGroup, CanvasRenderer, UIVertex and VertexHelper: state only, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		[SerializeField] private Camera m_Camera;

		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }

		// Rebuilds the meshes of every graphic marked dirty.
		public static void ForceUpdateCanvases() { Graphic.Host_Rebuild(); }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] private bool m_Interactable = true;

		// The selectables below take the change at once (disabled look, or back), as Unity tells them.
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				foreach (var lSelectable in GetComponentsInChildren<Selectable>())
					lSelectable.Host_CanvasGroupChanged();
			}
		}

		// Whether every enabled group from aTransform up allows interaction.
		internal static bool Host_Allows(Transform aTransform)
		{
			for (var lTransform = aTransform; lTransform != null; lTransform = lTransform.parent)
				foreach (var lGroup in lTransform.GetComponents<CanvasGroup>())
					if (lGroup.enabled && !lGroup.m_Interactable)
						return false;
			return true;
		}
	}

	// The tint a Graphic shows on top of its colour; colour fades (Selectable transitions) change this.
	public class CanvasRenderer : Component
	{
		private Color m_Color = Color.white;

		public Color GetColor() { return m_Color; }
		public void SetColor(Color aColor) { m_Color = aColor; }
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector2 uv0;
		public Vector2 uv1;

		public static UIVertex simpleVert = new UIVertex { position = Vector3.zero, normal = new Vector3(0f, 0f, -1f), tangent = new Vector4(1f, 0f, 0f, -1f), color = new Color32(255, 255, 255, 255), uv0 = Vector2.zero, uv1 = Vector2.zero };
	}
}

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		private readonly List<UIVertex> m_Verts = new List<UIVertex>();
		private readonly List<int> m_Indices = new List<int>();

		public int currentVertCount { get { return m_Verts.Count; } }

		public void Clear()
		{
			m_Verts.Clear();
			m_Indices.Clear();
		}

		public void PopulateUIVertex(ref UIVertex aVertex, int aIndex) { aVertex = m_Verts[aIndex]; }
		public void SetUIVertex(UIVertex aVertex, int aIndex) { m_Verts[aIndex] = aVertex; }

		public void AddVert(Vector3 aPosition, Color32 aColor, Vector2 aUv0)
		{
			var lVertex = UIVertex.simpleVert;
			lVertex.position = aPosition;
			lVertex.color = aColor;
			lVertex.uv0 = aUv0;
			m_Verts.Add(lVertex);
		}

		public void AddTriangle(int aIndex0, int aIndex1, int aIndex2)
		{
			m_Indices.Add(aIndex0);
			m_Indices.Add(aIndex1);
			m_Indices.Add(aIndex2);
		}
	}
}
