using System.IO;
using UnityEngine;

namespace BelmeZa.ResourcesLoading.Download
{
	/// <summary>
	/// Keeps downloaded bundle files on the device.
	/// </summary>
	public interface IAssetBundleWriter
	{
		void WriteOnDisk(string aPath, byte[] aBytes);
		void Delete(string aPath);
		void Move(string aFrom, string aTo);
	}

	/// <summary>
	/// Writes to the file system, making folders as needed; Move replaces the target.
	/// </summary>
	public class AssetBundleWriter : IAssetBundleWriter
	{
		public void WriteOnDisk(string aPath, byte[] aBytes)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(aPath));
			File.WriteAllBytes(aPath, aBytes);
		}

		public void Delete(string aPath)
		{
			if (File.Exists(aPath))
			{
				File.Delete(aPath);
			}
		}

		public void Move(string aFrom, string aTo)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(aTo));
			File.Move(aFrom, aTo, true);
		}
	}

	/// <summary>
	/// The web player has no files: its bundles stay in Unity's download cache, so nothing is written.
	/// </summary>
	public class AssetBundleWebWriter : IAssetBundleWriter
	{
		public void WriteOnDisk(string aPath, byte[] aBytes)
		{
		}

		public void Delete(string aPath)
		{
		}

		public void Move(string aFrom, string aTo)
		{
		}
	}

	/// <summary>
	/// A bundle download held open, with the number of requests that use it.
	/// </summary>
	public class OpenedBundle
	{
		public readonly WWW m_Bundle;
		public int m_Request = 1;

		public OpenedBundle(WWW aBundle)
		{
			m_Bundle = aBundle;
		}

		/// <summary>
		/// Unloads the bundle (keeping the assets loaded from it) and frees the download.
		/// </summary>
		public void CloseBundle()
		{
			if (m_Bundle.isDone && string.IsNullOrEmpty(m_Bundle.error) && m_Bundle.assetBundle != null)
			{
				m_Bundle.assetBundle.Unload(false);
			}
			m_Bundle.Dispose();
		}
	}
}
