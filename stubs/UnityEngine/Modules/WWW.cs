// Stand-in for the Unity engine's WWW: file:// read from disk at once, http(s):// fetched in the background.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient();

		private readonly string m_Url;
		private readonly Task m_Download;
		private byte[] m_Bytes;
		private string m_Error;
		private AssetBundle m_AssetBundle;

		public WWW(string aUrl)
		{
			m_Url = aUrl;
			if (aUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string lPath = aUrl.Substring("file://".Length);
				while (lPath.StartsWith("//"))
				{
					lPath = lPath.Substring(1);
				}
				try
				{
					m_Bytes = File.ReadAllBytes(Uri.UnescapeDataString(lPath));
				}
				catch (Exception)
				{
					m_Error = "Couldn't open file " + lPath;
				}
			}
			else if (aUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || aUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				m_Download = Task.Run(Download);
			}
			else
			{
				m_Error = "<url> malformed";
			}
		}

		// Unity keeps a cache of downloaded bundles by URL and version; here every call loads the URL again.
		public static WWW LoadFromCacheOrDownload(string aUrl, int aVersion)
		{
			return new WWW(aUrl);
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Download == null || m_Download.IsCompleted; } }
		/// <summary>
		/// Only 0 or 1 in this stub, unlike Unity, which reports fractional download progress.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public override bool keepWaiting { get { return !isDone; } }

		// Decoded once, from the downloaded bytes.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && isDone && m_Error == null)
				{
					m_AssetBundle = AssetBundle.Host_FromBytes(m_Bytes, m_Url);
				}
				return m_AssetBundle;
			}
		}

		/// <summary>
		/// This stub only drops the bytes and a running HTTP download goes on, unlike Unity's
		/// Dispose, which aborts it.
		/// </summary>
		public void Dispose()
		{
			m_Bytes = null;
		}

		private async Task Download()
		{
			try
			{
				using (HttpResponseMessage lResponse = await s_Client.GetAsync(m_Url))
				{
					if (lResponse.IsSuccessStatusCode)
					{
						m_Bytes = await lResponse.Content.ReadAsByteArrayAsync();
					}
					else
					{
						m_Error = (int)lResponse.StatusCode + " " + lResponse.ReasonPhrase;
					}
				}
			}
			catch (Exception lException)
			{
				m_Error = lException.InnerException != null ? lException.InnerException.Message : lException.Message;
			}
		}
	}
}
