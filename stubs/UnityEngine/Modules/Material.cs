// Stand-in for the Unity engine's Material: named shader properties and keywords, kept as values only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		// The shader's property names, as the asset declares them.
		[SerializeField] private string[] m_Properties = new string[0];
		[NonSerialized] private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		[NonSerialized] private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		[NonSerialized] private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		[NonSerialized] private HashSet<string> m_Keywords = new HashSet<string>();

		private Material()
		{
		}

		public Material(Material aSource)
		{
			name = aSource.name;
			m_Properties = aSource.m_Properties;
			m_Floats = new Dictionary<string, float>(aSource.m_Floats);
			m_Colors = new Dictionary<string, Color>(aSource.m_Colors);
			m_Textures = new Dictionary<string, Texture>(aSource.m_Textures);
			m_Keywords = new HashSet<string>(aSource.m_Keywords);
		}

		public bool HasProperty(string aName) { return Array.IndexOf(m_Properties, aName) >= 0; }

		public void SetFloat(string aName, float aValue) { m_Floats[aName] = aValue; }
		public void SetColor(string aName, Color aValue) { m_Colors[aName] = aValue; }
		public void SetTexture(string aName, Texture aValue) { m_Textures[aName] = aValue; }

		public void EnableKeyword(string aKeyword) { m_Keywords.Add(aKeyword); }
		public void DisableKeyword(string aKeyword) { m_Keywords.Remove(aKeyword); }
	}
}
