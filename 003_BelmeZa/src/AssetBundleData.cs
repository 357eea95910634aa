using System;
using System.Collections.Generic;
using System.IO;
using OptimizedSerialization;

namespace BelmeZa.ResourcesLoading
{
	/// <summary>
	/// The server's bundle config. Its file is this object as OptzSerializer writes it: the fields
	/// in declaration order (ints as 4 bytes, strings and lists behind a presence byte, lists with
	/// an int count, each RData as GUID, path, name and type name).
	/// </summary>
	[Serializable]
	public class AssetBundleData
	{
		public int m_BundleVersion;
		public int m_MinimumAppVersion;
		public List<string> m_RemovedBundles = new List<string>();
		public List<BundleInfos> m_AssetBundleInfos = new List<BundleInfos>();

		/// <summary>
		/// Null when the bytes are not exactly one config.
		/// </summary>
		public static AssetBundleData FromBytes(byte[] aBytes)
		{
			try
			{
				using (BinaryReader lReader = new BinaryReader(new MemoryStream(aBytes)))
				{
					AssetBundleData lData;
					OptzSerializer<AssetBundleData>.Read(lReader, out lData);
					return lReader.BaseStream.Position == aBytes.Length ? lData : null;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
	}

	/// <summary>
	/// One bundle of the config, keyed by its path. A bundle linked to a streamed scene has a
	/// ".unity3d" sibling of its ".assetbundle" file. Sizes are in bytes; Valid tells that the
	/// local copy is downloaded and checked.
	/// </summary>
	[Serializable]
	public class BundleInfos
	{
		public string m_Path;
		public int m_Version;
		public int m_Size;
		public string m_MD5;
		public bool m_LinkedToStreamedScene;
		public int m_StreamedSceneSize;
		public string m_SceneMD5;
		public List<BundleData> m_BundleData = new List<BundleData>();
		private bool m_Valid;

		public BundleInfos()
		{
		}

		public BundleInfos(string aPath, int aVersion, int aSize, string aMD5, bool aLinkedToStreamedScene, int aStreamedSceneSize, string aSceneMD5)
		{
			m_Path = aPath;
			m_Version = aVersion;
			m_Size = aSize;
			m_MD5 = aMD5;
			m_LinkedToStreamedScene = aLinkedToStreamedScene;
			m_StreamedSceneSize = aStreamedSceneSize;
			m_SceneMD5 = aSceneMD5;
		}

		public bool Valid
		{
			get { return m_Valid; }
			set { m_Valid = value; }
		}

		/// <summary>
		/// The path, which is also what RemoveBundles gets back as a key.
		/// </summary>
		public string GetKeyName()
		{
			return m_Path;
		}
	}

	/// <summary>
	/// An asset held in a bundle.
	/// </summary>
	[Serializable]
	public class BundleData
	{
		public RData m_RData;
	}
}
