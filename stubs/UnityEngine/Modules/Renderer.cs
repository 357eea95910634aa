// Stand-in for the Unity engine's Renderer and SkinnedMeshRenderer: materials only, nothing drawn.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private Material[] m_Materials = new Material[0];
		[NonSerialized] private bool[] m_Instanced;

		// Reading gives this renderer its own copy of the shared material, made once.
		public Material material
		{
			get { return m_Materials.Length > 0 ? Instance(0) : null; }
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
				EnsureFlags();
				m_Instanced[0] = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] lResult = new Material[m_Materials.Length];
				for (int i = 0; i < lResult.Length; i++)
				{
					lResult[i] = Instance(i);
				}
				return lResult;
			}
		}

		private void EnsureFlags()
		{
			if (m_Instanced == null || m_Instanced.Length != m_Materials.Length)
			{
				m_Instanced = new bool[m_Materials.Length];
			}
		}

		private Material Instance(int aIndex)
		{
			EnsureFlags();
			if (!m_Instanced[aIndex] && m_Materials[aIndex] != null)
			{
				m_Materials[aIndex] = new Material(m_Materials[aIndex]) { name = m_Materials[aIndex].name + " (Instance)" };
				m_Instanced[aIndex] = true;
			}
			return m_Materials[aIndex];
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
