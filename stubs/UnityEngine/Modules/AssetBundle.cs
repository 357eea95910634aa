// Stand-in for the Unity engine's AssetBundle: a JSON file {"assets": {"name": <asset JSON>}}, assets built by the Resources loader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		private readonly Dictionary<string, string> m_Assets = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		private bool m_Unloaded;

		private AssetBundle()
		{
		}

		// Null, with Unity's error, when the bytes are not a bundle.
		internal static AssetBundle Host_FromBytes(byte[] aBytes, string aUrl)
		{
			try
			{
				using (JsonDocument lDocument = JsonDocument.Parse(aBytes))
				{
					AssetBundle lBundle = new AssetBundle { name = Path.GetFileName(aUrl) };
					foreach (JsonProperty lAsset in lDocument.RootElement.GetProperty("assets").EnumerateObject())
					{
						lBundle.m_Assets[lAsset.Name] = lAsset.Value.GetRawText();
					}
					return lBundle;
				}
			}
			catch (Exception)
			{
				Debug.LogError("The AssetBundle '" + aUrl + "' can't be loaded because it was not built with the right version or build target.");
				return null;
			}
		}

		// By full name or by file name without folder and extension, as Unity matches.
		public Object LoadAsset(string aName, Type aType)
		{
			if (m_Unloaded)
			{
				Debug.LogError("AssetBundle " + name + " was unloaded.");
				return null;
			}
			string lKey = FindKey(aName);
			if (lKey == null)
			{
				return null;
			}
			Object lAsset;
			if (!m_Loaded.TryGetValue(lKey, out lAsset) || lAsset == null)
			{
				// The same JSON format as Resources, not kept in its cache.
				lAsset = new AssetReader(Path.GetFileNameWithoutExtension(lKey)).Read(m_Assets[lKey]);
				m_Loaded[lKey] = lAsset;
			}
			return AssetReader.As(lAsset, aType);
		}

		private string FindKey(string aName)
		{
			if (m_Assets.ContainsKey(aName))
			{
				return aName;
			}
			foreach (string lKey in m_Assets.Keys)
			{
				if (string.Equals(Path.GetFileNameWithoutExtension(lKey), aName, StringComparison.OrdinalIgnoreCase))
				{
					return lKey;
				}
			}
			return null;
		}

		// With true, the assets loaded from the bundle are destroyed too.
		public void Unload(bool aUnloadAllLoadedObjects)
		{
			if (aUnloadAllLoadedObjects)
			{
				foreach (Object lAsset in m_Loaded.Values)
				{
					DestroyImmediate(lAsset);
				}
			}
			m_Loaded.Clear();
			m_Unloaded = true;
		}
	}
}
