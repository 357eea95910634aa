using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using OptimizedSerialization;
using AllalorTools;
using AllalorTools.Device;
using BelmeZa.RTween;

using UnityEngine;
using Object = UnityEngine.Object;

using BelmeZa.Exceptions;
using BelmeZa.ResourcesLoading;
using BelmeZa.ResourcesLoading.Download;

namespace BelmeZa
{
	[AllalorManager]
	public class ResourcesLoader : MonoSingleton<ResourcesLoader>
	{
		#region Public Fields

		public float m_DefaultOpenTimer = 10;

		#endregion

		#region Private Fields

		private const string s_StreamedSceneTag = "_StreamedScene";
		
		private const int SERIALIZE_VERSION = 1;

		[CanBeNull]
		private static InternalLogWrapper s_Log;
		
		//RData that we use to override the current settings
		public RData m_DefaultSettings;
		protected AssetBundleSettings m_CurrentSettings;
		
		protected string m_DirectoryOutput = string.Empty;
		protected string m_DirectoryTmpOutput = string.Empty;
		
		protected int m_BundleVersion;
		protected string m_LastBundleReadPath = string.Empty;
		
		private Dictionary <string, BundleInfos> _bundlesInfo = new Dictionary<string, BundleInfos>();
		private Dictionary <RData, string> _resourcesInfos = new Dictionary<RData, string>();
		private readonly Dictionary<string, OpenedBundle> _openedBundles = new Dictionary<string, OpenedBundle>();
		private readonly Dictionary<string, float> _openedBundlesTimer = new Dictionary<string, float>();
		
		private class AssetbundleUpdateContent
		{
			public int m_BundleVersionToUpdate;
			public int m_DownloadProgress;
			public int m_UpdateSize;
			
			//those two dictionaries are exclusive, a bundle cannot be in both
			public readonly Dictionary <string, BundleInfos> m_BundlesInfoToUpdate = new Dictionary <string, BundleInfos>();
			public List <string> m_BundlesInfoToRemove = new List <string>();
		}
		
		private InternalLoader m_Loader;
		private AssetbundleUpdateContent _oldUpdateWayContent;
		
		public bool m_ForceConfigDownload = true;
		protected IAssetBundleWriter m_FileWriter;
		
		private Coroutine _curentDownloadCoroutine;
		private readonly Queue<PendingRoutine> _pendingRoutines = new Queue<PendingRoutine>();

		private bool _configLoaded;
		
		private class PendingRoutine
		{
			public readonly Coroutine m_Routine;
			public readonly int m_RoutineID;
			
			public PendingRoutine (int hash, Coroutine aRoutine) 
			{
				m_RoutineID = hash;
				m_Routine = aRoutine;
			}
		}
		
		#endregion
		
		#region Events
		
		/// <summary>
		/// event raised when an error occur during Asset bundle download.
		/// Parameters are the error code, the resource involved in the error and a human-readable message.
		/// </summary>
		public static event Action<AssetBundleError, string, string> OnAssetBundleError
		{
			add { s_OnAssetBundleError += value; }
			remove { s_OnAssetBundleError -= value; }
		}
		
		/// <summary>
		/// event raised when the check for updates is done.
		/// </summary>
		public static event Action OnCheckForUpdatesDone
		{
			add { s_OnCheckForUpdatesDone += value; }
			remove { s_OnCheckForUpdatesDone -= value; }
		}
		
		/// <summary>
		/// event raised when a bundle update begins.
		/// </summary>
		public static event Action OnBundleUpdateBegin
		{
			add { s_OnBundleUpdateBegin += value; }
			remove { s_OnBundleUpdateBegin -= value; }
		}
		
		/// <summary>
		/// event raised when a bundle update ends.
		/// </summary>
		public static event Action OnBundleUpdateEnd
		{
			add { s_OnBundleUpdateEnd += value; }
			remove { s_OnBundleUpdateEnd -= value; }
		}
		
		/// <summary>
		/// event raised when the downloaded bundles have been preloaded.
		/// </summary>
		public static event Action OnBundleLoadEnd
		{
			add { s_OnBundleLoadEnd += value; }
			remove { s_OnBundleLoadEnd -= value; }
		}
		private static Action<AssetBundleError, string, string> s_OnAssetBundleError;
		private static Action s_OnCheckForUpdatesDone;
		private static Action s_OnBundleUpdateBegin;
		private static Action s_OnBundleUpdateEnd;
		private static Action s_OnBundleLoadEnd;
		#endregion

		#region Accessors

		public bool LocalConfigExist
		{
			get { return _bundlesInfo.Count > 0; }
		}
		
		/// <summary>
		/// Indicates whether some resources are mapped to asset bundles.
		/// </summary>
		/// <value>
		/// <c>true</c> if asset bundle ready; otherwise, <c>false</c>.
		/// </value>
		public bool AssetBundleReady
		{
			get { return _resourcesInfos.Count > 0; }
		}

		/// <summary>
		/// Return the total UpdateSize of the updates.
		/// </summary>
		/// <value>
		/// The size of the update.
		/// </value>
		public int UpdateSize
		{
			// Zero until a check for updates or LoadBundle has created pending update content.
			get { if (_oldUpdateWayContent == null) { return 0; } return _oldUpdateWayContent.m_UpdateSize; }
		}
		
		/// <summary>
		/// Only relevant in the OldUpdateWay.
		/// Return the percentage of the download.
		/// </summary>
		/// <value>
		/// The current progress of the download.
		/// </value>
		public float DownloadProgress
		{
			get 
			{
				if (_oldUpdateWayContent == null) { return 0; }
				
				// The ratio runs from 0 to 1. With an update size of zero, the float division
				// gives NaN, or Infinity once progress is above zero.
				return (float)_oldUpdateWayContent.m_DownloadProgress / (float)_oldUpdateWayContent.m_UpdateSize;
			}
		}
		
		/// <summary>
		/// The AssetBundle id (build number) delivered by the server.
		/// This id is always the latest that has been seen.
		/// </summary>
		/// <value>
		/// The version of the Asset bundle .
		/// </value>
		public int AssetBundleVersion
		{
			get { return m_BundleVersion; }
		}

		#endregion

		#region Private or Protected methods

		protected override void Init()
		{
			s_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(ResourcesLoader)));

			//Add the component that will actually load the resources
			m_Loader = gameObject.AddComponent<InternalLoader>();
			m_Loader.Init(this);
			Data.RegisterDataLoader(m_Loader);
			
			InitFileWriter();
			ProfileManager.InstanceQuick.Register(GetType().Name, BundleLoad, BundleSave, BundleReset, ProfileManager.EPlayMode.Both, SERIALIZE_VERSION);
		}

		protected override void OnDestroy()
		{
			ProfileManager.InstanceQuick.Unregister(GetType().Name);
			Data.UnRegisterDataLoader(m_Loader);

			base.OnDestroy();
		}
		
		/// <summary>
		/// Get resources from RData : load it synchronously from disk. If asset in bundle : will load from bundle.
		/// </summary>
		/// <param name='a_RData'>
		/// RData.
		/// </param>
		/// <obsolete>This method has been moved to an internal class. Use Rdata.target instead</obsolete>
		[Obsolete("This method has been moved to an internal class. Use Rdata.target instead")]
		public Object GetResources(RData a_RData)
		{
			return m_Loader.GetResources(a_RData);
		}
		
		/// <summary>
		/// Load resources from RData : in separate thread
		/// </summary>
		/// <param name='a_RData'>
		/// A RDaata.
		/// </param>
		/// <obsolete>This method has been moved to an internal class. Use Rdata.Load instead</obsolete>
		[Obsolete("This method has been moved to an internal class. Use Rdata.Load instead")]
		public IEnumerator LoadResources(RData a_RData)
		{
			return m_Loader.LoadResources(a_RData);
		}

		/// <summary>
		/// Opens the bundle with the default timer, so several loads in a row reuse one opened
		/// bundle instead of reopening it each time.
		/// </summary>
		private IEnumerator LoadDataFromBundle(RData a_Data)
		{
			WWW Download = OpenBundleForTime(_resourcesInfos[a_Data], m_DefaultOpenTimer);
			
			if (Download != null)
			{
				yield return Download;
				
				if (string.IsNullOrEmpty(Download.error))
				{
					yield return Download.assetBundle.LoadAsset(a_Data.AssetBundleName, a_Data.type);
				}
				CloseBundle(_resourcesInfos[a_Data]);
			}
		}
		
		private Object GetDataFromBundle(RData a_Data)
		{
			// Synchronous access works only if the bundle is already open. Otherwise null is
			// returned after the error is logged.
			if (_openedBundles.ContainsKey(_resourcesInfos[a_Data]))
			{
				WWW Download = OpenBundle(_resourcesInfos[a_Data], _bundlesInfo[_resourcesInfos[a_Data]].m_Version);
				// OpenBundle adds a request, so it is always matched by CloseBundle on both paths.
				if (Download.isDone && string.IsNullOrEmpty(Download.error))
				{
					Object Result = Download.assetBundle.LoadAsset(a_Data.AssetBundleName, a_Data.type);
					CloseBundle(_resourcesInfos[a_Data]);
					return Result;
				}
				CloseBundle(_resourcesInfos[a_Data]);
			}
			
			s_Log.Error("You are trying to .target a resources in an AssetBundle without having the assetbundle opened before or the resources in the caching system.\n"
			          + "Try to use .Load() on your RData before the .target or keep your assetbundle open with ResourcesLoader.Instance.OpenBundle()\n"
			          + "Resource : " + a_Data + "\n"
			          + "assetbundle : " + _resourcesInfos[a_Data]);
			return null;
		}

		private void BundleReset()
		{
			_bundlesInfo = new Dictionary<string, BundleInfos>();
			_resourcesInfos = new Dictionary<RData, string>();
		}

		private void BundleSave(BinaryWriter aOutStrm)
		{
			OptzSerializer<int>.Write(aOutStrm, m_BundleVersion);
			OptzSerializer<string>.Write(aOutStrm, m_LastBundleReadPath);
			OptzSerializerClassValue<Dictionary<string, BundleInfos>, string, BundleInfos>.Write(aOutStrm, _bundlesInfo);
			OptzSerializerClassKey<Dictionary<RData, string>, RData, string>.Write(aOutStrm, _resourcesInfos);
		}

		/// <summary>
		/// Version 0 data has no last read path, so m_LastBundleReadPath keeps its value and the
		/// next check always downloads the config.
		/// </summary>
		private void BundleLoad(BinaryReader aInStrm, int aVersion)
		{
            if (aVersion == 0)
            {
                //Read
                OptzSerializer<int>.Read(aInStrm, ref m_BundleVersion);
                _bundlesInfo = new Dictionary<string, BundleInfos>();
                OptzSerializerClassValue<Dictionary<string, BundleInfos>, string, BundleInfos>.Read(aInStrm, ref _bundlesInfo);
                _resourcesInfos = new Dictionary<RData, string>();
                OptzSerializerClassKey<Dictionary<RData, string>, RData, string>.Read(aInStrm, ref _resourcesInfos);
                
                //Update RDataDictionnary
                foreach (var Pair in _resourcesInfos)
                {
                    // RData restored from the profile are added back into the global dictionary so
                    // GUID lookups still work after a restart.
                    global::RDataDictionary.AddValue(Pair.Key.GUID, new global::RDataValue(Pair.Key.path, Pair.Key.name, Pair.Key.type));
                }
            }
            else if (aVersion == 1)
            {
                //Read
                OptzSerializer<int>.Read(aInStrm, ref m_BundleVersion);
                OptzSerializer<string>.Read(aInStrm, ref m_LastBundleReadPath);
                _bundlesInfo = new Dictionary<string, BundleInfos>();
                OptzSerializerClassValue<Dictionary<string, BundleInfos>, string, BundleInfos>.Read(aInStrm, ref _bundlesInfo);
                _resourcesInfos = new Dictionary<RData, string>();
                OptzSerializerClassKey<Dictionary<RData, string>, RData, string>.Read(aInStrm, ref _resourcesInfos);

                //Update RDataDictionnary
                foreach (var Pair in _resourcesInfos)
                {
                    global::RDataDictionary.AddValue(Pair.Key.GUID, new global::RDataValue(Pair.Key.path, Pair.Key.name, Pair.Key.type));
                }
            }
		}

		/// <summary>
		/// custom way to intialize a custom way to write you FileWriter.
		/// </summary>
		protected virtual void InitFileWriter()
		{
			if (Application.isWebPlayer)
			{
				m_FileWriter = new AssetBundleWebWriter();
			}
			else
			{
				m_FileWriter = new AssetBundleWriter();
			}
			
			m_DirectoryOutput = string.Format("{0}/SavedAssets", Application.persistentDataPath);
			m_DirectoryTmpOutput = string.Format("{0}/SavedAssets/Temp", Application.persistentDataPath);
		}

		#endregion
		
		#region Public methods
		
		public void LoadConfig()
		{
			ProfileManager.InstanceQuick.LoadDataFromFile(GetType().Name);

			_configLoaded = true;
		}
		
		/// <summary>
		/// Checks for the bundle on the server given in the settings
		/// </summary>
		public Coroutine CheckForUpdates(RData aSettings)
		{
			return CheckForUpdates(aSettings.target as AssetBundleSettings);
		}

		/// <summary>
		/// Check for new bundles to download on server pointed in aSettings
		/// </summary>
		public Coroutine CheckForUpdates(AssetBundleSettings aSettings)
		{
			m_CurrentSettings = aSettings;
			return CheckForUpdates();
		}

		/// <summary>
		/// Check for new bundles to download on server pointed in current settings
		/// </summary>
		public Coroutine CheckForUpdates()
		{
			if (m_CurrentSettings == null)
			{
				m_CurrentSettings = m_DefaultSettings.target as AssetBundleSettings;
			}
			return StartCoroutine(CheckForUpdates_Internal(false));
		}
		
		/// <summary>
		/// Only relevent for the "old update way".
		/// </summary>
		/// <returns>A coroutine instance that represents the entire download progress.</returns>
		public Coroutine UpdateAllBundle()
		{
			if (_oldUpdateWayContent == null)
			{
				return null;
			}
			_oldUpdateWayContent.m_DownloadProgress = 0;
			return StartUpdateAllBundle_Internal(_oldUpdateWayContent);
		}

		public Coroutine UpdateRData(RData aSettings)
		{
			return UpdateRData(aSettings.target as AssetBundleSettings);
		}
		
		public Coroutine UpdateRData(AssetBundleSettings aSettings)
		{
			m_CurrentSettings = aSettings;
			return UpdateRData();
		}
		
		/// <summary>
		/// Update all RData needed for ApplyOnlyAsNeeded to False
		/// </summary>
		public Coroutine UpdateRData()
		{
			return StartCoroutine(CheckForUpdates_Internal(true));
		}

		#endregion
		
		#region INTERNAL

		private IEnumerator CheckForUpdates_Internal(bool updateRDataEntry)
		{		
			// The saved profile must be loaded first. Otherwise a config read would save over it
			// with partial data.
			if (!_configLoaded)
			{
				LogAssetBundleError(AssetBundleError.ConfigurationLoading, "", "You have to call LoadConfig before any server access or your local configuration will be corrupted !");
				if (s_OnCheckForUpdatesDone != null)
				{
					s_OnCheckForUpdatesDone.Invoke();
				}
			}
			else if (!m_ForceConfigDownload && m_LastBundleReadPath == m_CurrentSettings.m_AssetsBundleRoot)
			{
				if (s_OnCheckForUpdatesDone != null)
				{
					s_OnCheckForUpdatesDone.Invoke();
				}
			}
			else
			{
				// The config URL is the root joined directly to the name, so the root has to end
				// with a separator.
				using (WWW download = new WWW(m_CurrentSettings.m_AssetsBundleRoot + m_CurrentSettings.m_AssetsBundleName))
				{
					yield return download;

					if (string.IsNullOrEmpty(download.error) && download.bytes != null)
					{
						AssetBundleData newConfig = AssetBundleData.FromBytes(download.bytes);
						if (newConfig != null)
						{
							m_LastBundleReadPath = m_CurrentSettings.m_AssetsBundleRoot;
							// UpdateRData applies the changes right away, while CheckForUpdates
							// gathers them into a pending update.
							ReadNewConfig(newConfig, !updateRDataEntry);
						}
						else
						{
							LogAssetBundleError(AssetBundleError.ParsingBinaryFailed, download.url, "Error parsing binary file");
						}
					}
					else
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed, download.url, download.error);
					}
				}
				if (s_OnCheckForUpdatesDone != null)
				{
					s_OnCheckForUpdatesDone.Invoke();
				}
			}
		}
		
		private Coroutine StartUpdateAllBundle_Internal(AssetbundleUpdateContent a_AssetbundleUpdate)
		{
			// The ID comes from the start time's hash, so two routines started in the same frame
			// can share an ID; the wait loop then matches the first queued entry for both.
			int hash = Time.realtimeSinceStartup.GetHashCode();
			var coroutine = this.StartCoroutineAdvanced(UpdateAllBundle_Internal(hash, a_AssetbundleUpdate));
			_pendingRoutines.Enqueue(new PendingRoutine(hash, coroutine));
			return coroutine;
		}

		private IEnumerator UpdateAllBundle_Internal(int a_Hash, AssetbundleUpdateContent a_AssetbundleUpdate)
		{
			//Wait until this routine is the next one to run.
			while (_curentDownloadCoroutine != null || _pendingRoutines.Count == 0 || _pendingRoutines.Peek().m_RoutineID != a_Hash)
			{
				yield return null;
			}

			var pendingRoutine = _pendingRoutines.Dequeue();
			_curentDownloadCoroutine = pendingRoutine.m_Routine;

			if (s_OnBundleUpdateBegin != null)
			{
				s_OnBundleUpdateBegin();
			}
			//The platform doesn't have enough memory left to download the pack.
			if (!CurrentDevice.HasStorageFreeSpace(a_AssetbundleUpdate.m_UpdateSize))
			{
				LogAssetBundleError(AssetBundleError.NotEnoughDiskSpace, a_AssetbundleUpdate.m_BundleVersionToUpdate.ToString(), "Unable to download an update because there is not enough available space on disk.");
				if (s_OnBundleUpdateEnd != null)
				{
					s_OnBundleUpdateEnd();
				}
				_curentDownloadCoroutine = null;
				yield break;
			}

			var downloadFailed = false;
			foreach (var pair in a_AssetbundleUpdate.m_BundlesInfoToUpdate)
			{
				// A bundle is skipped when it needs no download (empty MD5) or is already valid
				// and up to date locally, and, if it has a streamed scene, that scene entry is
				// valid too. Both halves must hold.
				if ((string.IsNullOrEmpty(pair.Value.m_MD5) || 
					 !ShouldWeUpdateThisBundle(pair.Key, pair.Value)) &&
					 (!pair.Value.m_LinkedToStreamedScene ||
					  (_bundlesInfo.ContainsKey(pair.Key + s_StreamedSceneTag) &&
					   _bundlesInfo[pair.Key + s_StreamedSceneTag].Valid)))
				{
					//We are not updating this file since we already have it downloaded.
					continue;
				}

				var temporaryFilePath = GetAssetBundleTempDiskPosition(pair.Value.m_Path);
				WWW bundleDownload = null;
				//Check if we haven't already have the file.
				if (!Application.isWebPlayer && AllalorTools.IO.File.Exists(temporaryFilePath) && MD5Hash.CompareHashToFile(pair.Value.m_MD5, temporaryFilePath))
				{
					bundleDownload = new WWW("file:///" + temporaryFilePath);
				}
				
				if (bundleDownload == null)
				{
					// With no MD5 and no temp file, nothing is downloaded. Only the size is added
					// to the progress, and FinalizeUpdate later skips the move for this bundle.
					if (!string.IsNullOrEmpty(pair.Value.m_MD5))
					{
						var assetbundleRoot = m_CurrentSettings.m_AssetsBundleRoot.Substring(0, m_CurrentSettings.m_AssetsBundleRoot.LastIndexOf("/"));
						assetbundleRoot =  assetbundleRoot.Substring(0, assetbundleRoot.LastIndexOf("/"));
						if (Application.isWebPlayer)
						{
							bundleDownload = WWW.LoadFromCacheOrDownload(assetbundleRoot + "/V" + pair.Value.m_Version + "/" + pair.Value.m_Path, pair.Value.m_Version);
						}
						else
						{
							bundleDownload =  new WWW(assetbundleRoot + "/V" + pair.Value.m_Version + "/" + pair.Value.m_Path);
						}
					}
				}

				var startProgress = a_AssetbundleUpdate.m_DownloadProgress;
				if (bundleDownload != null)
				{
					while (!bundleDownload.isDone && string.IsNullOrEmpty(bundleDownload.error))
					{
						// Progress is counted in the same size units as m_UpdateSize. For example,
						// startProgress 300, size 200 and 50% done gives 400. After the loop it is
						// set to the exact end value so rounding never carries over.
						a_AssetbundleUpdate.m_DownloadProgress = Mathf.CeilToInt(startProgress + bundleDownload.progress * pair.Value.m_Size);
						yield return null;
					}
					
					a_AssetbundleUpdate.m_DownloadProgress = startProgress + pair.Value.m_Size;
					
					if (!string.IsNullOrEmpty(bundleDownload.error))
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed, bundleDownload.url, bundleDownload.error);
						downloadFailed = true;
					}
					else if (bundleDownload.assetBundle == null)
					{
						// Reading assetBundle forces Unity to decode the bytes. It is null when they
						// are not a bundle, even though the transfer reported no error.
						LogAssetBundleError(AssetBundleError.DownloadFailed, bundleDownload.url, "The downloaded file is not an asset bundle.");
						downloadFailed = true;
					}
					
					// Web player downloads go through Unity's cache and are not hashed. On other
					// platforms the raw bytes must match the config MD5 before anything is
					// written.
					if (!downloadFailed && !Application.isWebPlayer && MD5Hash.GetHash(bundleDownload.bytes) != pair.Value.m_MD5)
					{
						LogAssetBundleError(AssetBundleError.MD5NotMatching, bundleDownload.url, "The downloaded bundle does not match the expected MD5.");
						bundleDownload.assetBundle.Unload(false);
						downloadFailed = true;
					}
					
					if (!downloadFailed)
					{
						if (!SaveBundleOnDisk(bundleDownload, temporaryFilePath))
						{
							s_Log.Warn("Failed : " + pair.Key);
							downloadFailed = true;
						}
						else
						{
							// Unload(false) frees the decoded bundle but keeps any loaded assets.
							// The file on disk in the temp folder is what later gets moved into
							// place.
							bundleDownload.assetBundle.Unload(false);
						}
					}
					
					bundleDownload.Dispose();
				}
				
				if (pair.Value.m_LinkedToStreamedScene)
				{
					// The streamed scene file shares the bundle path, with ".assetbundle" replaced
					// by ".unity3d".
					var streamedTemporaryFilePath = GetAssetBundleTempDiskPosition(pair.Value.m_Path).Replace(".assetbundle", ".unity3d");
					WWW streamedBundleDownload = null;
					//Check if we haven't already have the file.
					if (!Application.isWebPlayer && AllalorTools.IO.File.Exists(streamedTemporaryFilePath))
					{
						using (var fileStream = AllalorTools.IO.File.OpenRead(streamedTemporaryFilePath))
						{
							using (var binaryReader = new BinaryReader(fileStream))
							{
								var tempHash = MD5Hash.GetHash(binaryReader.ReadBytes((int) fileStream.Length));
								if (tempHash == pair.Value.m_MD5)
								{
									streamedBundleDownload = new WWW("file:///" + streamedTemporaryFilePath);
								}
							}
						}
					}
					
					if (streamedBundleDownload == null)
					{
						if (Application.isWebPlayer)
						{
							// This scene URL is built as root + "../V{version}/", unlike the
							// two-level Substring form used for the main bundle.
							streamedBundleDownload = WWW.LoadFromCacheOrDownload(m_CurrentSettings.m_AssetsBundleRoot + "../V" + pair.Value.m_Version + "/"
							                                                     + pair.Value.m_Path.Replace(".assetbundle", ".unity3d"), pair.Value.m_Version);
						}
						else
						{
							streamedBundleDownload = new WWW(m_CurrentSettings.m_AssetsBundleRoot + "../V" + pair.Value.m_Version + "/"
							                                                     + pair.Value.m_Path.Replace(".assetbundle", ".unity3d"));
						}
					}
					startProgress = a_AssetbundleUpdate.m_DownloadProgress;
					// This wait loop does not exit on error, unlike the main bundle loop, so it
					// runs until the request reports isDone.
					while (!streamedBundleDownload.isDone)
					{
						a_AssetbundleUpdate.m_DownloadProgress = Mathf.CeilToInt(startProgress + streamedBundleDownload.progress * pair.Value.m_StreamedSceneSize);
						yield return null;
					}
					
					a_AssetbundleUpdate.m_DownloadProgress = startProgress + pair.Value.m_StreamedSceneSize;
					
					if (!string.IsNullOrEmpty(streamedBundleDownload.error))
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed, streamedBundleDownload.url, streamedBundleDownload.error);
						downloadFailed = true;
					}
					else if (!Application.isWebPlayer && !string.IsNullOrEmpty(pair.Value.m_SceneMD5) && MD5Hash.GetHash(streamedBundleDownload.bytes) != pair.Value.m_SceneMD5)
					{
						LogAssetBundleError(AssetBundleError.MD5NotMatching, streamedBundleDownload.url, "The downloaded scene bundle does not match the expected MD5.");
						downloadFailed = true;
					}
					else if (!Application.isWebPlayer && !SaveWWWOnDisk(streamedBundleDownload.bytes, streamedBundleDownload.url, streamedTemporaryFilePath))
					{
						s_Log.Warn("Failed : " + streamedTemporaryFilePath);
						downloadFailed = true;
					}
					
					streamedBundleDownload.Dispose();
				}
				// The first failed bundle stops the loop, and nothing is finalized. Files already
				// saved stay in the temp folder and are reused by the MD5 check on the next
				// attempt.
				if (downloadFailed)
				{
					break;
				}
			}
			
			// Temp files are moved to their final place and bundles marked valid only after every
			// download in the batch has succeeded.
			if (!downloadFailed)
			{
				FinalizeUpdate(a_AssetbundleUpdate);
			}
			if (s_OnBundleUpdateEnd != null)
			{
				s_OnBundleUpdateEnd();
			}

			// Clearing this lets the next queued routine pass its wait loop. The early return on
			// low disk space clears it too.
			_curentDownloadCoroutine = null;
		}

		/// <summary>
		/// When addToUpdate is true, changed bundles are gathered into a pending update to download
		/// later. When it is false, the bookkeeping is changed right away, the listed removals are
		/// applied and the profile is saved.
		/// </summary>
		private void ReadNewConfig(AssetBundleData newConfig, bool addToUpdate)
		{
			// A config that needs a newer app version is rejected whole, and no bundle info
			// changes.
			if (newConfig.m_MinimumAppVersion <= m_CurrentSettings.mAppVersion)
			{
				if (addToUpdate)
				{
					// Each config read starts a fresh pending update, so anything gathered by an
					// earlier check is dropped.
					_oldUpdateWayContent = new AssetbundleUpdateContent();
					_oldUpdateWayContent.m_UpdateSize = 0;
					_oldUpdateWayContent.m_BundleVersionToUpdate = newConfig.m_BundleVersion;
					_oldUpdateWayContent.m_BundlesInfoToRemove = newConfig.m_RemovedBundles;
				}

                //Update every assets
				for(int i = 0; i < newConfig.m_AssetBundleInfos.Count; ++i)
				{
					BundleInfos infos = newConfig.m_AssetBundleInfos[i];
					string key = infos.GetKeyName();
					bool getThisBundle = ShouldWeGetThisBundle(key);
					
					// A bundle is taken only if it passes the settings' include filter and is new,
					// newer or has a different MD5.
					if (getThisBundle && ShouldWeUpdateThisBundle(key, infos))
					{
						if (addToUpdate)
						{
							AddBundleToUpdate(key, infos);
						}
						else
						{				
							UpdateBundleInfos(key, infos);
						}
					}
				}
				if (!addToUpdate)
				{
					RemoveBundles(newConfig.m_RemovedBundles);
					ProfileManager.InstanceQuick.SaveDataToFile(GetType().Name);
				}
			}
			else
			{
				LogAssetBundleError(AssetBundleError.DeprecatedApplication, m_CurrentSettings.m_AssetsBundleRoot + "/" + m_CurrentSettings.m_AssetsBundleName, "Minimum app version is " + newConfig.m_MinimumAppVersion + " while current app is at version " + m_CurrentSettings.mAppVersion);
			}
		}
		
		/// <summary>
		/// Removes each bundle key and every RData that points to it. Files on disk are deleted
		/// only when at least one RData was mapped to that key.
		/// </summary>
		public void RemoveBundles(List <string> aResourcesInfosToUpdate)
		{
			foreach (var resourceInfosToRemove in aResourcesInfosToUpdate)
			{
				_bundlesInfo.Remove(resourceInfosToRemove);
				
				if (_resourcesInfos.ContainsValue(resourceInfosToRemove))
				{
					var rdataToRemove = new List<RData>();

					foreach (var pair in _resourcesInfos)
					{
						if (pair.Value == resourceInfosToRemove)
						{
							rdataToRemove.Add(pair.Key);
						}
					}

					foreach (var rdata in rdataToRemove)
					{
						_resourcesInfos.Remove(rdata);
					}
					
					RemoveBundleFromDisk(resourceInfosToRemove);
				}
			}
			ProfileManager.InstanceQuick.SaveDataToFile(GetType().Name);
		}

		public void RemoveBundles(params string[] aResourcesInfosToUpdate)
		{
			RemoveBundles(new List<string>(aResourcesInfosToUpdate));
		}

		/// <summary>
		/// Custom way to delete an AssetBundle on disk from 2 paths.
		/// </summary>
		/// <param name="a_BundlePath">
		/// A_ bundle path in the settings.
		/// </param>
		protected virtual void RemoveBundleFromDisk(string a_BundlePath)
		{
			m_FileWriter.Delete(GetAssetBundleDiskPosition(a_BundlePath));
			m_FileWriter.Delete(GetAssetBundleDiskPosition(a_BundlePath).Replace(".assetbundle", ".unity3d"));
		}

		/// <summary>
		/// Update the bundle informations and set valid flag to false if the version was newer than client version
		/// </summary>
		private void UpdateBundleInfos(string aBundleKey, BundleInfos bundleInfo)
		{
			UpdateResourcesInfos(aBundleKey, bundleInfo);
			
			if (bundleInfo.m_LinkedToStreamedScene)
			{
				// The streamed scene gets its own entry under key + "_StreamedScene". It is
				// created not valid here, and only FinalizeUpdate sets it valid.
				var streamedInfo = new BundleInfos(bundleInfo.m_Path.Replace(".assetbundle", ".unity3d"), bundleInfo.m_Version, bundleInfo.m_StreamedSceneSize, bundleInfo.m_SceneMD5, false, 0, string.Empty);
				if(_bundlesInfo.ContainsKey(aBundleKey + s_StreamedSceneTag))
				{
					_bundlesInfo[aBundleKey + s_StreamedSceneTag] = streamedInfo;
				}
				else
				{
					_bundlesInfo.Add(aBundleKey + s_StreamedSceneTag, streamedInfo);
				}
			}
			
			if (_bundlesInfo.ContainsKey(aBundleKey))
			{
				if( _bundlesInfo[aBundleKey].m_Version < bundleInfo.m_Version)
				{
					bundleInfo.Valid = false;
				}
				_bundlesInfo[aBundleKey] = bundleInfo;
			}
			else
			{
				bundleInfo.Valid = false;
				_bundlesInfo.Add(aBundleKey, bundleInfo);
			}
		}
		
		/// <summary>
		/// Update the mapping between RData Id and AssetBundle path.
		/// </summary>
		private void UpdateResourcesInfos(string aBundleKey, BundleInfos bundleInfo)
		{
			//Remove all old RDatas
			var rdatasToRemove = new List<RData>();
			foreach (var pair in _resourcesInfos)
			{
				if (pair.Value == aBundleKey)
				{
					rdatasToRemove.Add(pair.Key);
				}
			}
			
			//Set new resourceInfos
			foreach (var rdataInBundle in bundleInfo.m_BundleData)
			{
				if (!_resourcesInfos.ContainsKey(rdataInBundle.m_RData))
				{
					_resourcesInfos.Add(rdataInBundle.m_RData, aBundleKey);
					// New RData are also registered in the global RDataDictionary so they can be
					// resolved by GUID. A failure is reported, but the mapping is kept.
					var addResult = RDataDictionary.AddValue(rdataInBundle.m_RData.GUID, new global::RDataValue(rdataInBundle.m_RData.path, rdataInBundle.m_RData.name, rdataInBundle.m_RData.type));
					if (addResult == RDataAddResult.ERROR)
					{
						LogAssetBundleError(AssetBundleError.AddingError, m_CurrentSettings.m_AssetsBundleRoot + "/" + m_CurrentSettings.m_AssetsBundleName, "An error occured while adding a value to the RDataDictionary");
					}
				}
				else
				{
					_resourcesInfos[rdataInBundle.m_RData] = aBundleKey;
				}
				
				//If this RData has not changed bundle, we remove it from the rdataToRemove list.
				if (rdatasToRemove.Contains(rdataInBundle.m_RData))
				{
					rdatasToRemove.Remove(rdataInBundle.m_RData);
				}
			}

			foreach (var rdataToRemove in rdatasToRemove)
			{
				_resourcesInfos.Remove(rdataToRemove);
			}
		}

		private void AddBundleToUpdate(string aBundleKey, BundleInfos bundleInfo)
		{
			_oldUpdateWayContent.m_BundlesInfoToUpdate.Add(aBundleKey, bundleInfo);
			// The update size counts the main bundle plus its streamed scene, which matches how
			// progress grows in UpdateAllBundle_Internal.
			_oldUpdateWayContent.m_UpdateSize += bundleInfo.m_Size + bundleInfo.m_StreamedSceneSize;
		}
		
		/// <summary>
		/// Custom way to initialize the used path in disk.
		/// One for an AssetBundle the other a temporary Asset.
		/// </summary>
		/// <param name="bundlePath">
		/// Relative Asset Bundle path to output dir
		/// </param>
		protected virtual string GetAssetBundleDiskPosition(string bundlePath)
		{
			// Slashes are flattened to underscores, so every bundle sits directly in the output
			// folder. For example, "a/b.assetbundle" becomes "SavedAssets/a_b.assetbundle".
			return string.Format("{0}/{1}", m_DirectoryOutput, bundlePath.Replace("/", "_"));
		}
		protected virtual string GetAssetBundleTempDiskPosition(string bundlePath)
		{
			return string.Format("{0}/{1}", m_DirectoryTmpOutput, bundlePath.Replace("/", "_"));
		}

		private bool ShouldWeGetThisBundle(string aBundleKey)
		{
			// Each entry is a regular expression tested against the bundle key. An empty list
			// means every bundle is included.
			if (m_CurrentSettings.m_IncludedAssetbundles.Count > 0)
			{
				for (int i = 0; i < m_CurrentSettings.m_IncludedAssetbundles.Count; ++i)
				{
					if (Regex.IsMatch(aBundleKey, m_CurrentSettings.m_IncludedAssetbundles[i]))
					{
						return true;
					}
				}
				return false;
			}
			//If IncludedAssetbundle is empty, we take everything.
			return true;
		}
		
		/// <summary>
		/// The checks run in a fixed order: missing or invalid, older local version, then a
		/// same-version MD5 change. The streamed scene is checked only when the MD5 step does not
		/// apply.
		/// </summary>
		private bool ShouldWeUpdateThisBundle(string aBundleKey, BundleInfos bundleInfo)
		{
			if (!IsBundleAvailable(aBundleKey))
			{
				return true;
			}
			
			if (_bundlesInfo[aBundleKey].m_Version < bundleInfo.m_Version)
			{
				return true;
			}
			
			// On the same version, a different MD5 means the server content changed without a
			// version bump.
			if (!Application.isWebPlayer && _bundlesInfo[aBundleKey].m_Version == bundleInfo.m_Version && !string.IsNullOrEmpty(bundleInfo.m_MD5))
			{
				return _bundlesInfo[aBundleKey].m_MD5 != bundleInfo.m_MD5;
			}
			
			if (bundleInfo.m_LinkedToStreamedScene)
			{
				aBundleKey += s_StreamedSceneTag;
				if(!_bundlesInfo.ContainsKey(aBundleKey))
				{
					return true;
				}

				if (!Application.isWebPlayer)
				{
					return bundleInfo.m_SceneMD5 != _bundlesInfo[aBundleKey].m_SceneMD5;
				}
			}
			//There is no change in this version, keep the current bundle state.
			return false;
		}
		
		/// <summary>
		/// Adds the bundles holding a list of RData that are not yet available to the pending update, then starts the update.
		/// </summary>
		/// <param name="aData">
		/// A ReadOnlyCollection of A_ or different type RData.
		/// </param>
		/// <seealso cref="IsBundleAvailable"/>
		public Coroutine LoadBundle(params RData[] aData)
		{
			return LoadBundle(new List<RData>(aData));
		}

		/// <summary>
		/// Adds the bundles holding a list of RData that are not yet available to the pending update, then starts the update.
		/// </summary>
		/// <param name="aData">
		/// A list of A_ or different type RData.
		/// </param>
		/// <seealso cref="IsBundleAvailable"/>
		public Coroutine LoadBundle(List<RData> aData)
		{
			// Reuses any pending update, so bundles requested here are added to whatever a check
			// for updates already gathered.
			_oldUpdateWayContent = _oldUpdateWayContent ?? new AssetbundleUpdateContent();
		
			foreach (RData data in aData)
			{
				if (_resourcesInfos.ContainsKey(data))
				{
					var bundle = _resourcesInfos[data];
					if (bundle.EndsWith(s_StreamedSceneTag))
					{
						// The result of Remove is thrown away, so bundle still has the tag when
						// used as the key on the next line.
						bundle.Remove(bundle.Length - s_StreamedSceneTag.Length);
					}

					var bundleInfo = _bundlesInfo[bundle];
					// Only invalid bundles not already pending are added, so asking for the same
					// bundle twice does not count its size twice.
					if (!bundleInfo.Valid && !_oldUpdateWayContent.m_BundlesInfoToUpdate.ContainsKey(bundle))
					{
						AddBundleToUpdate(bundle, bundleInfo);
					}
				}
			}
			return StartUpdateAllBundle_Internal(_oldUpdateWayContent);
		}
		
		protected virtual bool SaveWWWOnDisk(byte[] download, string a_Url, string temporaryPath)
		{
			var success = true;
			try
			{
				m_FileWriter.WriteOnDisk(temporaryPath, download);
			}
			catch (Exception ex)
			{
				LogAssetBundleError(AssetBundleError.WritingAssetBundleFailed, a_Url, ex.Message);
				success = false;
			}
			
			return success;
		}

		private bool SaveBundleOnDisk(WWW download, string a_TemporaryPath)
		{
			if (Application.isWebPlayer) { return true; }

			return SaveWWWOnDisk(download.bytes, download.url, a_TemporaryPath);
		}
		
		/// <summary>
		/// Used by the update-content path. Only entries still missing, invalid or out of date
		/// locally are moved out of the temp folder and marked valid. After that, the removals are
		/// applied and the version and profile are saved.
		/// </summary>
		private void FinalizeUpdate(AssetbundleUpdateContent a_UpdateContent)
		{
			foreach (var pair in a_UpdateContent.m_BundlesInfoToUpdate)
			{
				if (ShouldWeUpdateThisBundle(pair.Key, pair.Value))
				{
					CloseOpenedBundle(pair.Key);
					UpdateResourcesInfos(pair.Key, pair.Value);
					
					if (!string.IsNullOrEmpty(pair.Value.m_MD5))
					{
						m_FileWriter.Move(GetAssetBundleTempDiskPosition(pair.Value.m_Path), GetAssetBundleDiskPosition(pair.Value.m_Path));
					}

					if (pair.Value.m_LinkedToStreamedScene)
					{
						m_FileWriter.Move(GetAssetBundleTempDiskPosition(pair.Value.m_Path).Replace(".assetbundle", ".unity3d"), GetAssetBundleDiskPosition(pair.Value.m_Path).Replace(".assetbundle", ".unity3d"));
						
						var streamedInfos = new BundleInfos(pair.Value.m_Path.Replace(".assetbundle", ".unity3d"), pair.Value.m_Version, pair.Value.m_StreamedSceneSize, pair.Value.m_SceneMD5, false, 0, string.Empty);
						if (_bundlesInfo.ContainsKey(pair.Key + s_StreamedSceneTag))
						{
							_bundlesInfo[pair.Key + s_StreamedSceneTag] = streamedInfos;
						}
						else
						{
							_bundlesInfo.Add(pair.Key + s_StreamedSceneTag, streamedInfos);
						}
						_bundlesInfo[pair.Key + s_StreamedSceneTag].Valid = true;
					}
					
					if (_bundlesInfo.ContainsKey(pair.Key))
					{
						_bundlesInfo[pair.Key] = pair.Value;
					}
					else
					{
						_bundlesInfo.Add(pair.Key, pair.Value);
					}
					_bundlesInfo[pair.Key].Valid = true;
				}
			}

			RemoveBundles(a_UpdateContent.m_BundlesInfoToRemove);
			
			// The bundle version moves forward only after every download in the batch has
			// succeeded.
			m_BundleVersion = a_UpdateContent.m_BundleVersionToUpdate;
            ProfileManager.InstanceQuick.SaveDataToFile(GetType().Name);
		}
		
		/// <summary>
		/// Preload all the bundles that has been downloaded.
		/// Do not used bundle that are not yet downloaded.
		/// </summary>
		private IEnumerator PreLoadAllBundle_Internal()
		{
			// Rebuilds the RData-to-bundle map from the saved bundle infos. When an RData appears
			// in two bundles, the first bundle found keeps it and an error is logged.
			_resourcesInfos.Clear();
			foreach (KeyValuePair<string, BundleInfos> bundle in _bundlesInfo)
			{
				foreach (BundleData data in bundle.Value.m_BundleData)
				{
					if (_resourcesInfos.ContainsKey(data.m_RData))
					{
						if (bundle.Key != _resourcesInfos[data.m_RData])
						{
							s_Log.Error("A RData exist in two assetbundle : " + data.m_RData + "\nAsset 1 : " + _resourcesInfos[data.m_RData] + "\nAsset 2 : " + bundle.Key);
						}
					}
					else
					{
						_resourcesInfos.Add(data.m_RData, bundle.Key);
					}
				}
			}

			if (s_OnBundleLoadEnd != null)
			{
				s_OnBundleLoadEnd.Invoke();
			}

			yield break;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Open a bundle and count the number of requests currently opened for this bundle.
		/// Use only with the CloseBundle. Or you'll be trapped forever with the bundle opened.
		/// </summary>
		/// <param name='aBundleKey'>
		/// A_ bundle key.
		/// </param>
		public WWW OpenBundle(string aBundleKey)
		{
			int bundleVersion;
			if (_bundlesInfo.ContainsKey(aBundleKey))
			{
				bundleVersion = _bundlesInfo[aBundleKey].m_Version;
			}
			else
			{
				s_Log.Error("This Bundle does not exist : " + aBundleKey);
				return null;
			}
			
			return OpenBundle(aBundleKey, bundleVersion);
		}
		
		/// <summary>
		/// Bundles are reference counted: each open adds one request, and each CloseBundle must
		/// take one away.
		/// </summary>
		private WWW OpenBundle(string aBundleKey, int a_Version)
		{
			if (_openedBundles.ContainsKey(aBundleKey))
			{
				_openedBundles[aBundleKey].m_Request++;
				return _openedBundles[aBundleKey].m_Bundle;
			}
			
			if (_bundlesInfo[aBundleKey].Valid)
			{
				// The version is passed as the cache key, so a higher version gets past Unity's
				// cached copy of the same path.
				var file = !Application.isWebPlayer ? WWW.LoadFromCacheOrDownload("file:///" + GetAssetBundleDiskPosition(_bundlesInfo[aBundleKey].m_Path), a_Version)
				                                     : WWW.LoadFromCacheOrDownload(m_CurrentSettings.m_AssetsBundleRoot + "../V" + a_Version + "/" + _bundlesInfo[aBundleKey].m_Path, a_Version);
				
				_openedBundles.Add(aBundleKey, new OpenedBundle(file));
				return _openedBundles[aBundleKey].m_Bundle;
			}
			else
			{
				s_Log.Error("The Bundle " + aBundleKey + " is not yet made available. Was it downloaded");
			}
			return null;
		}
		
		/// <summary>
		/// If it is the last request for this Bundle, we verify if there is no timer (for OpenBundleForTime)
		/// If there is no Timer, we can close the bundle.
		/// This function call the "assetbundle.Unload(false)". 
		/// If you want to unload the actual asset, you must call the method "UnloadResources" or assetbundle.Unload(true)
		/// </summary>
		/// <param name='aBundleKey'>
		/// A_ bundle key.
		/// </param>
		public void CloseBundle(string aBundleKey)
		{
			if (_openedBundles.ContainsKey(aBundleKey))
			{
				
				// The count is floored at zero so extra closes cannot make it negative. A bundle
				// that still has a timer stays open until CloseBundleForTime releases it.
				if (--_openedBundles[aBundleKey].m_Request <= 0)
				{
					_openedBundles[aBundleKey].m_Request = 0;
					
					if (!_openedBundlesTimer.ContainsKey(aBundleKey))
					{
						_openedBundles[aBundleKey].CloseBundle();
						_openedBundles.Remove(aBundleKey);
					}
				}
			}
		}
		
		private void TryCloseBundle(string aBundleKey)
		{
			if (_openedBundles[aBundleKey].m_Request <= 0)
			{
				_openedBundles[aBundleKey].CloseBundle();
				_openedBundles.Remove(aBundleKey);
			}
		}

		/// <summary>
		/// Drops the timer of a bundle whose file is about to be replaced, and closes the bundle
		/// unless a request still holds it.
		/// </summary>
		private void CloseOpenedBundle(string aBundleKey)
		{
			_openedBundlesTimer.Remove(aBundleKey);
			if (_openedBundles.ContainsKey(aBundleKey))
			{
				TryCloseBundle(aBundleKey);
			}
		}
		
		/// <summary>
		/// Keeps the bundle open for at least aTimeToClose seconds. A longer request extends the
		/// timer, and a shorter one never shortens it.
		/// </summary>
		private WWW OpenBundleForTime(string aBundleKey, float aTimeToClose)
		{
			var assetBundle = OpenBundle(aBundleKey, _bundlesInfo[aBundleKey].m_Version);
			if (assetBundle != null)
			{
				if (_openedBundlesTimer.ContainsKey(aBundleKey))
				{
					if (aTimeToClose > _openedBundlesTimer[aBundleKey])
					{
						_openedBundlesTimer[aBundleKey] = aTimeToClose;
					}
				}
				else
				{
					_openedBundlesTimer.Add(aBundleKey, aTimeToClose);
					
					// Only the first timer starts the countdown coroutine. It stops by itself once
					// every timer has run out.
					if (_openedBundlesTimer.Count == 1)
					{
						StartCoroutine(CloseBundleForTime());
					}
				}
			}
			return assetBundle;
		}
		
		private IEnumerator CloseBundleForTime()
		{
			while(_openedBundlesTimer.Count > 0)
			{
				var time = Time.realtimeSinceStartup;
				yield return new WaitForSeconds(0.5f);
				// The real elapsed time is measured, because WaitForSeconds can overshoot. It uses
				// unscaled time even though the wait itself uses scaled time.
				time = Time.realtimeSinceStartup - time;
				
				// The keys are copied because entries are removed while looping.
				foreach (string key in new List <string>(_openedBundlesTimer.Keys))
				{
					_openedBundlesTimer[key] -= time;
					
					if (_openedBundlesTimer[key] <= 0)
					{
						_openedBundlesTimer.Remove(key);
						// An expired timer closes the bundle only when no open requests remain.
						// Otherwise the last CloseBundle closes it.
						TryCloseBundle(key);
					}
				}
			}
		}

		#endregion

		#region services

		/// <summary>
		/// Raises OnAssetBundleError, or logs a warning when nobody is listening.
		/// </summary>
		internal void LogAssetBundleError(AssetBundleError aErrorType, string a_File, string a_Message)
		{
			if (s_OnAssetBundleError != null)
			{
				s_OnAssetBundleError(aErrorType, a_File, a_Message);
			}
			else
			{
				s_Log.Warn("An Asset bundle failed with error [" + aErrorType + "](" + a_File + ") and message [" + a_Message + "], but nobody is listening for OnAssetBundleError.");
			}
		}
		
		/// <summary>
		/// Loads a level and manage asset bundle level if its a streamed one.
		/// </summary>
		/// <param name="a_Data">
		/// The RData pointing to the level to load
		/// </param>
		/// <obsolete>This method has been moved to an internal class and should not be used anymore.</obsolete>
		[Obsolete("This method has been moved to an internal class and should not be used anymore.")]
		public IEnumerator LoadLevel(RData a_Data)
		{
			return m_Loader.LoadLevel(a_Data);
		}
		
		private IEnumerator LoadStreamedLevel(RData a_StreamedName)
		{
			// The scene bundle opens under the tagged key but uses the version of the main bundle
			// entry.
			WWW Download = OpenBundle(_resourcesInfos[a_StreamedName] + s_StreamedSceneTag, _bundlesInfo[_resourcesInfos[a_StreamedName]].m_Version);
			yield return Download;
			
			if (!string.IsNullOrEmpty(Download.error))
			{
				s_Log.Error("LoadStreamedLevel : Unable to load the corresponding streamed scene : " + Download.error);
			}
			else
			{
				AssetBundle Bundle = Download.assetBundle;
				// The bundle has to stay loaded while the level loads, so Unity can find the
				// streamed scene. It is closed afterwards.
				yield return Application.LoadLevelAsync(a_StreamedName.name);
				CloseBundle(_resourcesInfos[a_StreamedName] + s_StreamedSceneTag);
			} 

		}
		
		/// <summary>
		/// Returns the MonoBehaviour used to run coroutine for ResourcesLoader
		/// </summary>
		/// <returns>
		/// Monobehaviour must ALWAYS be not null
		/// </returns>
		/// <obsolete>This method has been moved to an internal class. Use ResourcesLoader.Instance instead</obsolete>
		[Obsolete("This method has been moved to an internal class. Use ResourcesLoader.Instance instead")]
		public MonoBehaviour GetInstance()
		{
			return m_Loader;
		}
		
		/// <summary>
		/// Returns true if the RData is available
		/// </summary>
		/// <obsolete>This method has been moved to an internal class. Use RData.IsAvailable instead</obsolete>
		[Obsolete("This method has been moved to an internal class. Use RData.IsAvailable instead")]
		public bool IsAvailable(RData data, out string aErrorMessage)
		{
			return m_Loader.IsAvailable(data, out aErrorMessage);
		}

		/// <summary>
		/// Returns a value indicating whether the RDatas inside this list are contained in an available AssetBundle or not.
		/// </summary>
		/// <param name="aBundles">Keys of the bundle name to check.</param>
		/// <returns>Return true if the asset bundle is available, false otherwise.</returns>
		public bool IsBundleAvailable(params string[] aBundles)
		{
			return IsBundleAvailable(new List<string>(aBundles));
		}

		/// <summary>
		/// Returns a value indicating whether the RDatas inside this list are contained in an available AssetBundle or not.
		/// </summary>
		/// <param name="aBundles">Keys of the bundle name to check.</param>
		/// <returns>Return true if the asset bundle is available, false otherwise.</returns>
		public bool IsBundleAvailable(List<string> aBundles)
		{
			foreach (var bundle in aBundles)
			{
				if (!_bundlesInfo.ContainsKey(bundle))
				{
					return false;
				}
				else
				{
					if (!_bundlesInfo[bundle].Valid)
					{
						return false;
					}
				}
			}

			return true;
		}

		#region AssetBundle download
		
		/// <summary>
		/// Given the current configuration, check the local asset bundles and fimd any corrupted file.
		/// </summary>
		/// <returns>Returns a Coroutine instance that indicates the download progress and, when done, the content of a List of BundleInfos </returns>
		public Coroutine<List<BundleInfos>> CheckFileIntegrity()
		{
			var toUpdateList = new List<BundleInfos>();
			return this.StartCoroutine<List<BundleInfos>>(CheckFileIntegrity_Internal(toUpdateList));
		}

		private IEnumerator CheckFileIntegrity_Internal(ICollection<BundleInfos> aList)
		{
			using (var download = new WWW(m_CurrentSettings.m_AssetsBundleRoot + m_CurrentSettings.m_AssetsBundleName))
			{
				yield return download;

				if (string.IsNullOrEmpty(download.error) && download.bytes != null)
				{
					var config = AssetBundleData.FromBytes(download.bytes);

					foreach (var bundleInfo in config.m_AssetBundleInfos)
					{
						var bundleKey = bundleInfo.GetKeyName();
						var shouldGet = ShouldWeGetThisBundle(bundleKey);

						//Only if we need to take this bundle that we will check it's integrity.
						if (shouldGet)
						{
							//If the local file is at the same version and has a MD5, we then check if the file hasn't been corrupted.
							if (!Application.isWebPlayer && _bundlesInfo.ContainsKey(bundleKey) && _bundlesInfo[bundleKey].m_Version == bundleInfo.m_Version && !string.IsNullOrEmpty(bundleInfo.m_MD5))
							{
								var assetBundlePath = m_DirectoryOutput + "/" + bundleInfo.m_Path.Replace("/", "_");

								//If the file doesn't exist OR if the MD5 of the downloaded file is different than the one in config, we need to re-download the file.
								if (!MD5Hash.CompareHashToFile(bundleInfo.m_MD5, assetBundlePath))
								{
									aList.Add(bundleInfo);
								}
							}

							// The scene file is hashed whenever it exists on any platform other
							// than the web player, even if the versions differ. A bundle can be
							// added twice when both files fail.
							if (bundleInfo.m_LinkedToStreamedScene && !Application.isWebPlayer)
							{
								var sceneBundlePath = m_DirectoryOutput + "/" + bundleInfo.m_Path.Replace("/", "_").Replace(".assetbundle", ".unity3d");
								if (!MD5Hash.CompareHashToFile(bundleInfo.m_SceneMD5, sceneBundlePath))
								{
									aList.Add(bundleInfo);
								}
							}
						}
					}
				}
				else
				{
					LogAssetBundleError(AssetBundleError.CheckIntegrityFailed, download.url, download.error);
				}
			}

			// The list goes back as the last yield value, which is how the typed coroutine hands
			// it to the caller.
			yield return aList;
		}

		/// <summary>
		/// Download a list of BundleInfos.
		/// </summary>
		/// <param name="aBundleList">The list of bundle to download to make the user game functionnal</param>
		/// <param name="aProgression">A BundleDownloadProgress instance that will hold the download progress info. This object should not be null !</param>
		/// <returns>A Coroutine instance that will hold the download progession of the entire list.</returns>
		public Coroutine DownloadBundles(List<BundleInfos> aBundleList, BundleDownloadProgress aProgression)
		{
			aProgression.Init(aBundleList);
			return StartCoroutine(DownloadBundles_Internal(aBundleList, aProgression));
		}
		
		/// <summary>
		/// Download a list of BundleInfos.
		/// </summary>
		/// <param name="aBundleList">
		/// The list of bundle to download to make the user game functionnal
		/// </param>
		/// <returns>
		/// A Coroutine instance that will hold the download progession of the entire list.
		/// </returns>
		public Coroutine DownloadBundles(List<BundleInfos> aBundleList)
		{
            return StartCoroutine(DownloadBundles_Internal(aBundleList, new BundleDownloadProgress()));
        }

        private IEnumerator DownloadBundles_Internal(List<BundleInfos> aBundleList, BundleDownloadProgress aProgression)
        {
			// An empty or null list finishes at once, without saving anything.
			if (aBundleList == null || aBundleList.Count == 0)
			{
				yield break;
			}

			var downloadFailed = false;
			foreach (var bundle in aBundleList)
			{
				var bundleResourceKey = bundle.GetKeyName();
				var temporaryFilePath = GetAssetBundleTempDiskPosition(bundle.m_Path);

				WWW bundleDownload = null;
				if (!Application.isWebPlayer && AllalorTools.IO.File.Exists(temporaryFilePath) && MD5Hash.CompareHashToFile(bundle.m_MD5, temporaryFilePath))
				{
					bundleDownload = new WWW("file:///" + temporaryFilePath);
				}

				if (bundleDownload == null && !string.IsNullOrEmpty(bundle.m_MD5))
				{
					var assetbundleRoot = m_CurrentSettings.m_AssetsBundleRoot.Substring(0, m_CurrentSettings.m_AssetsBundleRoot.LastIndexOf("/"));
					assetbundleRoot = assetbundleRoot.Substring(0, assetbundleRoot.LastIndexOf("/"));

					if (Application.isWebPlayer)
					{
						bundleDownload = WWW.LoadFromCacheOrDownload(assetbundleRoot + "/V" + bundle.m_Version + "/" + bundle.m_Path, bundle.m_Version);
					}
					else
					{
						bundleDownload = new WWW(assetbundleRoot + "/V" + bundle.m_Version + "/" + bundle.m_Path);
					}
				}

				var startProgress = aProgression.CurrentProgress;
				if (bundleDownload != null)
				{
					while (!bundleDownload.isDone && string.IsNullOrEmpty(bundleDownload.error))
					{
						aProgression.SetProgression(Mathf.CeilToInt(startProgress + bundleDownload.progress * bundle.m_Size));
						yield return null;
					}

					aProgression.SetProgression(Mathf.CeilToInt(startProgress + bundle.m_Size));

					if (!string.IsNullOrEmpty(bundleDownload.error))
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed, bundleDownload.url, bundleDownload.error);
						downloadFailed = true;
					}
					else if (bundleDownload.assetBundle == null)
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed, bundleDownload.url, "The downloaded file is not an asset bundle.");
						downloadFailed = true;
					}

					if (!downloadFailed && !Application.isWebPlayer && MD5Hash.GetHash(bundleDownload.bytes) != bundle.m_MD5)
					{
						LogAssetBundleError(AssetBundleError.MD5NotMatching, bundleDownload.url, "The downloaded bundle does not match the expected MD5.");
						bundleDownload.assetBundle.Unload(false);
						downloadFailed = true;
					}

					if (!downloadFailed)
					{
						if (!SaveBundleOnDisk(bundleDownload, temporaryFilePath))
						{
							s_Log.Warn("Failed : " + bundleResourceKey);
							downloadFailed = true;
						}
						else
						{
							bundleDownload.assetBundle.Unload(false);
						}
					}

					bundleDownload.Dispose();
				}

				if (bundle.m_LinkedToStreamedScene)
				{
					var streamedTemporaryFilePath = GetAssetBundleTempDiskPosition(bundle.m_Path).Replace(".assetbundle", ".unity3d");
					WWW streamedBundleDownload = null;

					if (!Application.isWebPlayer && AllalorTools.IO.File.Exists(streamedTemporaryFilePath))
					{
						using (var fileStream = AllalorTools.IO.File.OpenRead(streamedTemporaryFilePath))
						{
							using (var binaryReader = new BinaryReader(fileStream))
							{
								var tempHash = MD5Hash.GetHash(binaryReader.ReadBytes((int)fileStream.Length));
								// The scene temp file is compared with the main bundle's MD5, not
								// m_SceneMD5.
								if (tempHash == bundle.m_MD5)
								{
									streamedBundleDownload = new WWW("file:///" + streamedTemporaryFilePath);
								}
							}
						}
					}

					if (streamedBundleDownload == null)
					{
						if (Application.isWebPlayer)
						{
							streamedBundleDownload = WWW.LoadFromCacheOrDownload(m_CurrentSettings.m_AssetsBundleRoot + "../V" + bundle.m_Version + "/"
																				 + bundle.m_Path.Replace(".assetbundle", ".unity3d"), bundle.m_Version);
						}
						else
						{
							streamedBundleDownload = new WWW(m_CurrentSettings.m_AssetsBundleRoot + "../V" + bundle.m_Version + "/"
															 + bundle.m_Path.Replace(".assetbundle", ".unity3d"));
						}
					}

					startProgress = aProgression.CurrentProgress;
					while (!streamedBundleDownload.isDone)
					{
						aProgression.SetProgression(Mathf.CeilToInt(startProgress + streamedBundleDownload.progress * bundle.m_StreamedSceneSize));
						yield return null;
					}

					aProgression.SetProgression(Mathf.CeilToInt(startProgress + bundle.m_StreamedSceneSize));

					if (!string.IsNullOrEmpty(streamedBundleDownload.error))
					{
						LogAssetBundleError(AssetBundleError.DownloadFailed, streamedBundleDownload.url, streamedBundleDownload.error);
						downloadFailed = true;
					}
					else if (!Application.isWebPlayer && !string.IsNullOrEmpty(bundle.m_SceneMD5) && MD5Hash.GetHash(streamedBundleDownload.bytes) != bundle.m_SceneMD5)
					{
						LogAssetBundleError(AssetBundleError.MD5NotMatching, streamedBundleDownload.url, "The downloaded scene bundle does not match the expected MD5.");
						downloadFailed = true;
					}
					else if (!Application.isWebPlayer && !SaveWWWOnDisk(streamedBundleDownload.bytes, streamedBundleDownload.url, streamedTemporaryFilePath))
					{
						s_Log.Warn("Failed : " + streamedTemporaryFilePath);
						downloadFailed = true;
					}

					streamedBundleDownload.Dispose();
				}

				if (downloadFailed)
				{
					break;
				}
			}

			if (!downloadFailed)
			{
				FinalizeUpdate(aBundleList);
			}
		}

		/// <summary>
		/// Every listed bundle is moved into place and marked valid without any version check.
		/// Removals and the bundle version are left unchanged.
		/// </summary>
		private void FinalizeUpdate(List<BundleInfos> aBundleList)
		{
			foreach (var bundle in aBundleList)
			{
				var bundleResourceKey = bundle.GetKeyName();

				CloseOpenedBundle(bundleResourceKey);
				UpdateResourcesInfos(bundleResourceKey, bundle);

				if (!string.IsNullOrEmpty(bundle.m_MD5))
				{
					m_FileWriter.Move(GetAssetBundleTempDiskPosition(bundle.m_Path), GetAssetBundleDiskPosition(bundle.m_Path));
				}

				if (bundle.m_LinkedToStreamedScene)
				{
					m_FileWriter.Move(GetAssetBundleTempDiskPosition(bundle.m_Path).Replace(".assetbundle", ".unity3d"), GetAssetBundleDiskPosition(bundle.m_Path).Replace(".assetbundle", ".unity3d"));

					var streamedInfos = new BundleInfos(bundle.m_Path.Replace(".assetbundle", ".unity3d"), bundle.m_Version, bundle.m_StreamedSceneSize, bundle.m_SceneMD5, false, 0, string.Empty);
					if (_bundlesInfo.ContainsKey(bundleResourceKey + s_StreamedSceneTag))
					{
						_bundlesInfo[bundleResourceKey + s_StreamedSceneTag] = streamedInfos;
					}
					else
					{
						_bundlesInfo.Add(bundleResourceKey + s_StreamedSceneTag, streamedInfos);
					}
					_bundlesInfo[bundleResourceKey + s_StreamedSceneTag].Valid = true;
				}

				if (_bundlesInfo.ContainsKey(bundleResourceKey))
				{
					_bundlesInfo[bundleResourceKey] = bundle;
				}
				else
				{
					_bundlesInfo.Add(bundleResourceKey, bundle);
				}
				_bundlesInfo[bundleResourceKey].Valid = true;
			}

			ProfileManager.InstanceQuick.SaveDataToFile(GetType().Name);
		}
		
		#endregion BundleCheck
		
		#endregion

		public enum AssetBundleError
		{
			DownloadFailed,
			ParsingBinaryFailed,
			NotEnoughDiskSpace,
			WritingAssetBundleFailed,
			OpenAssetBundleFailed,
			DeprecatedApplication,
			MD5NotMatching,
			AddingError,
			ConfigurationLoading,
			CheckIntegrityFailed
		}

		#region BundleDownloadProgress

		public class BundleDownloadProgress
		{
			public int TotalDownload { get; private set; }
			public int CurrentProgress { get; private set; }

			public float Ratio
			{
				get
				{
					if (TotalDownload == 0)
					{
						// With nothing to download, the ratio is reported as complete instead of
						// dividing by zero.
						return 1;
					}
					return ((float) CurrentProgress) / ((float) TotalDownload);
				}
			}
			
			public BundleDownloadProgress ()
			{
				TotalDownload = 0;
				CurrentProgress = 0;
			}

			internal void Init(ICollection<BundleInfos> aBundleList)
			{
				if (aBundleList == null || aBundleList.Count == 0)
				{
					TotalDownload = 0;
					CurrentProgress = 0;
					return;
				}
				foreach (var infos in aBundleList)
				{
					// A bundle with a streamed scene counts only the scene size, but the download
					// reports both sizes, so Ratio can go above 1.
					TotalDownload += infos.m_LinkedToStreamedScene ? infos.m_StreamedSceneSize : infos.m_Size;
				}
				CurrentProgress = 0;
			}

			internal void SetProgression(int aBytes)
			{
				CurrentProgress = aBytes;
				if (Update != null)
				{
					Update();
				}
			}

			public event Action Update;
		}

		#endregion

		#region Data loading InternalLoader version

		/// <summary>
		/// Manage Data loading for MonoBehaviour. This class is used inside the ResourceLoader.
		/// </summary>
		internal class InternalLoader : MonoBehaviour, IDataLoader
		{
			private ResourcesLoader m_ResourcesLoader;

			public void Init(ResourcesLoader aLoader)
			{
				m_ResourcesLoader = aLoader;
			}

			public MonoBehaviour GetInstance()
			{
				return this;
			}

			public IEnumerator LoadResources(RData aData)
			{
				if (m_ResourcesLoader._resourcesInfos.ContainsKey(aData))
				{
					var bundleLoading = this.StartCoroutine<Object>(m_ResourcesLoader.LoadDataFromBundle(aData));
					yield return bundleLoading.coroutine;
					yield return bundleLoading.Value;
				}
				else
				{
					yield return Resources.Load(aData.ResourcesName, aData.type);
				}
			}

			public IEnumerator LoadLevel(RData aData)
			{
				if (m_ResourcesLoader._resourcesInfos.ContainsKey(aData))
				{
					yield return this.StartCoroutineAdvanced(m_ResourcesLoader.LoadStreamedLevel(aData));
				}
				else
				{
					yield return Application.LoadLevelAsync(aData.name);
				}
			}

			public Object GetResources(RData aData)
			{
				if (m_ResourcesLoader._resourcesInfos.ContainsKey(aData))
				{
					return m_ResourcesLoader.GetDataFromBundle(aData);
				}
				else
				{
					return Resources.Load(aData.ResourcesName, aData.type);
				}
			}

			public bool IsAvailable(RData aData, out string aErrorMessage)
			{
				bool isInResource = m_ResourcesLoader._resourcesInfos.ContainsKey(aData);
				
				// An RData that is not mapped to a bundle is treated as available from built-in
				// Resources.
				if (!isInResource)
				{
					aErrorMessage = null;
					return true;
				}
				
				// A mapped RData is available only when its bundle has been downloaded and marked
				// valid.
				bool isAssetInBundle = m_ResourcesLoader._bundlesInfo[m_ResourcesLoader._resourcesInfos[aData]].Valid;
				
				if (isAssetInBundle)
				{
					aErrorMessage = null;
					return true;
				}
				
				aErrorMessage = string.Format("The Data {0} is not yet available, did you check for updates and download the Assetbundle {1} ?", aData, m_ResourcesLoader._resourcesInfos[aData]);
				return false;
			}
		}

		#endregion
	}
}
