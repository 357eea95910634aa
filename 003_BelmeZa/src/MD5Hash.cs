using System;
using System.Security.Cryptography;

namespace BelmeZa.ResourcesLoading
{
	/// <summary>
	/// MD5 of bytes as 32 lowercase hex digits.
	/// </summary>
	public static class MD5Hash
	{
		public static string GetHash(byte[] aBytes)
		{
			return Convert.ToHexString(MD5.HashData(aBytes)).ToLowerInvariant();
		}

		/// <summary>
		/// False when the file is missing.
		/// </summary>
		public static bool CompareHashToFile(string aHash, string aFilePath)
		{
			return System.IO.File.Exists(aFilePath) && string.Equals(GetHash(System.IO.File.ReadAllBytes(aFilePath)), aHash, StringComparison.OrdinalIgnoreCase);
		}
	}
}
