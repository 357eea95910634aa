using System.IO;

namespace AllalorTools.IO
{
	/// <summary>
	/// File access of the device's own storage.
	/// </summary>
	public static class File
	{
		public static bool Exists(string aPath)
		{
			return System.IO.File.Exists(aPath);
		}

		public static FileStream OpenRead(string aPath)
		{
			return System.IO.File.OpenRead(aPath);
		}
	}
}

namespace AllalorTools.Device
{
	public static class CurrentDevice
	{
		/// <summary>
		/// Whether the drive of the persistent data folder (or of its nearest existing parent, before
		/// it is made) has aBytes free.
		/// </summary>
		public static bool HasStorageFreeSpace(int aBytes)
		{
			string lPath = Path.GetFullPath(UnityEngine.Application.persistentDataPath);
			while (!Directory.Exists(lPath))
			{
				lPath = Path.GetDirectoryName(lPath);
			}
			return new DriveInfo(lPath).AvailableFreeSpace >= aBytes;
		}
	}
}
