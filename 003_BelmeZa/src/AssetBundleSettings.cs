using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa.ResourcesLoading
{
	/// <summary>
	/// Where ResourcesLoader finds the bundle server. The config file is m_AssetsBundleRoot +
	/// m_AssetsBundleName, so the root ends with '/'; it is a folder one level under the bundles'
	/// base, which holds a folder "V{version}" per bundle version.
	/// </summary>
	public class AssetBundleSettings : ScriptableObject
	{
		public string m_AssetsBundleRoot = string.Empty;
		public string m_AssetsBundleName = string.Empty;

		/// <summary>
		/// This build's version; a config whose m_MinimumAppVersion is above it is rejected.
		/// </summary>
		public int mAppVersion;

		/// <summary>
		/// Regular expressions of the bundle keys to take; empty takes every bundle.
		/// </summary>
		public List<string> m_IncludedAssetbundles = new List<string>();
	}
}
