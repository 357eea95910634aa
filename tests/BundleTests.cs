/*
 * Publish writes a prefab as JSON bytes under V{version} in the server folder and rewrites
 * bundles.bin from m_Config, which holds every bundle published so far. The constructor publishes
 * version 1 of both bundles but downloads nothing. Each test drives the loader with Update, a
 * CheckForUpdates followed by UpdateAllBundle, and reads content back with Load, giving half a
 * second of frames after each asynchronous call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using BelmeZa;
using BelmeZa.ResourcesLoading;
using OptimizedSerialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// ResourcesLoader's bundle jobs as examples/BundleExample joins them: a bundle server in the data
/// folder reached by a file:// URL, its config written by OptzSerializer, two bundles of one prefab
/// each whose Text tells the version, and the loader the framework's singleton makes.
/// </summary>
public class BundleTests : CoreTest
{
	const string BANNER_GUID = "b2a1d3c4e5f60718293a4b5c6d7e8f90";
	const string POSTER_GUID = "c3b2e4d5f6071829304b5c6d7e8f9a01";
	const string BANNER = "ui/banner.assetbundle";
	const string POSTER = "ui/poster.assetbundle";

	private readonly string m_Server;
	/// <summary>
	/// Lives as long as the test, so each Publish rewrites the config with every path published so
	/// far, each at its latest version.
	/// </summary>
	private readonly AssetBundleData m_Config = new AssetBundleData();
	private readonly AssetBundleSettings m_Settings;
	private ResourcesLoader m_Loader;

	public BundleTests()
	{
		m_Server = Path.Combine(EngineHost.DataPath, "Server");
		Start();
		Publish(BANNER, BANNER_GUID, 1, "Banner v1");
		Publish(POSTER, POSTER_GUID, 1, "Poster v1");
		m_Settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
		m_Settings.m_AssetsBundleRoot = "file://" + m_Server + "/Config/";
		m_Settings.m_AssetsBundleName = "bundles.bin";
	}

	[Fact]
	public void FirstInstall_DownloadsEveryBundleAndItsAssetLoads()
	{
		Update();
		Assert.Equal(1, m_Loader.AssetBundleVersion);
		Assert.True(m_Loader.IsBundleAvailable(BANNER, POSTER));
		Assert.Equal("Banner v1", Load(BANNER_GUID));
	}

	[Fact]
	public void ServerUpdate_OfAnOpenValidBundle_BringsItsNewContent()
	{
		Update();
		Assert.Equal("Banner v1", Load(BANNER_GUID));
		Publish(BANNER, BANNER_GUID, 2, "Banner v2");
		Update();
		// 2 now, since Publish raises m_BundleVersion to the highest version it has seen.
		Assert.Equal(2, m_Loader.AssetBundleVersion);
		Assert.Equal("Banner v2", Load(BANNER_GUID));
	}

	[Fact]
	public void IntegrityCheck_RepairsADamagedFile_AndLoadBundleFetchesAnUpdateOnDemand()
	{
		// After a server update of the banner, as in the example: LoadBundle adds to the last
		// update's list, in which an earlier entry of the poster would be taken as it is.
		Update();
		Publish(BANNER, BANNER_GUID, 2, "Banner v2");
		Update();
		// The saved copy of ui/banner.assetbundle, which this test expects under SavedAssets with
		// the slash turned into an underscore, is overwritten with bytes that match neither the
		// listed size nor the hash.
		File.WriteAllText(Path.Combine(EngineHost.DataPath, "SavedAssets", "ui_banner.assetbundle"), "damaged");
		m_Loader.UpdateRData(m_Settings);
		EngineHost.Run(0.5f);
		Coroutine<List<BundleInfos>> lCheck = m_Loader.CheckFileIntegrity();
		EngineHost.Run(0.5f);
		// Only the damaged banner is listed; the result is read from the coroutine's Value once
		// its frames have run.
		Assert.Equal(BANNER, Assert.Single(lCheck.Value).m_Path);
		ResourcesLoader.BundleDownloadProgress lProgress = new ResourcesLoader.BundleDownloadProgress();
		m_Loader.DownloadBundles(lCheck.Value, lProgress);
		EngineHost.Run(0.5f);
		Assert.Equal(1f, lProgress.Ratio);
		Assert.Equal("Banner v2", Load(BANNER_GUID));

		Publish(POSTER, POSTER_GUID, 2, "Poster v2");
		m_Loader.UpdateRData(m_Settings);
		EngineHost.Run(0.5f);
		// The config now lists poster version 2 while version 1 is on disk, and the test expects
		// the poster not to count as available.
		Assert.False(m_Loader.IsBundleAvailable(POSTER));
		m_Loader.LoadBundle(new RData(POSTER_GUID));
		EngineHost.Run(0.5f);
		Assert.Equal("Poster v2", Load(POSTER_GUID));
	}

	[Fact]
	public void BrokenUpload_IsReportedAndNotTaken()
	{
		Update();
		// Only half the bytes are uploaded, while the config lists the full length and hash, so
		// the download cannot match them.
		Publish(BANNER, BANNER_GUID, 2, "Banner v2", true);
		List<ResourcesLoader.AssetBundleError> lErrors = new List<ResourcesLoader.AssetBundleError>();
		Action<ResourcesLoader.AssetBundleError, string, string> lOnError = (aError, aFile, aMessage) => lErrors.Add(aError);
		// The event is static, so the handler is removed in finally, keeping it from reaching
		// other tests even when Update throws.
		ResourcesLoader.OnAssetBundleError += lOnError;
		try
		{
			Update();
		}
		finally
		{
			ResourcesLoader.OnAssetBundleError -= lOnError;
		}
		Assert.Equal(ResourcesLoader.AssetBundleError.DownloadFailed, Assert.Single(lErrors));
		Assert.Equal(1, m_Loader.AssetBundleVersion);
		Assert.Equal("Banner v1", Load(BANNER_GUID));
	}

	[Fact]
	public void RemovedBundle_StaysRemovedAfterARestart()
	{
		Update();
		m_Loader.RemoveBundles(POSTER);
		// Forget followed by Start stands for a restart: the loader is taken again from
		// ResourcesLoader.Instance and its saved config is read back with LoadConfig.
		TestSetup.Forget();
		Start();
		Assert.True(m_Loader.IsBundleAvailable(BANNER));
		Assert.Equal("Banner v1", Load(BANNER_GUID));
		Assert.False(m_Loader.IsBundleAvailable(POSTER));
		Assert.Null(Load(POSTER_GUID));
	}

	// The game's RData dictionary knows the bundled prefabs, as the example's does.
	private void Start()
	{
		RDataDictionary.AddValue(BANNER_GUID, new RDataValue("Bundled", "Banner", typeof(GameObject)));
		RDataDictionary.AddValue(POSTER_GUID, new RDataValue("Bundled", "Poster", typeof(GameObject)));
		m_Loader = ResourcesLoader.Instance;
		m_Loader.LoadConfig();
	}

	private void Update()
	{
		m_Loader.CheckForUpdates(m_Settings);
		EngineHost.Run(0.5f);
		m_Loader.UpdateAllBundle();
		EngineHost.Run(0.5f);
	}

	private static string Load(string aGUID)
	{
		RData lData = new RData(aGUID);
		lData.Load();
		EngineHost.Run(0.5f);
		GameObject lPrefab = lData.target as GameObject;
		return lPrefab == null ? null : lPrefab.GetComponent<Text>().text;
	}

	// A bundle of the prefab of aGUID on the server under V{version}/, listed in the config; a broken
	// upload is cut in half.
	private void Publish(string aPath, string aGUID, int aVersion, string aText, bool aBroken = false)
	{
		RData lData = new RData(aGUID);
		// The prefab is one Text component whose m_Text is aText, under the RData's name.
		Dictionary<string, object> lPrefab = new Dictionary<string, object> { ["name"] = lData.name, ["components"] = new[] { new Dictionary<string, string> { ["$type"] = "Text", ["m_Text"] = aText } } };
		byte[] lBundle = JsonSerializer.SerializeToUtf8Bytes(new { assets = new Dictionary<string, object> { [lData.name] = lPrefab } });
		string lFile = Path.Combine(m_Server, "V" + aVersion, aPath);
		Directory.CreateDirectory(Path.GetDirectoryName(lFile));
		// A broken upload keeps only the first half of the bytes: 200 bytes become 100.
		File.WriteAllBytes(lFile, aBroken ? lBundle[..(lBundle.Length / 2)] : lBundle);

		// Length and MD5 are those of the whole bundle, even for a broken upload.
		BundleInfos lInfos = new BundleInfos(aPath, aVersion, lBundle.Length, MD5Hash.GetHash(lBundle), false, 0, string.Empty);
		lInfos.m_BundleData.Add(new BundleData { m_RData = lData });
		m_Config.m_AssetBundleInfos.RemoveAll(aInfos => aInfos.m_Path == aPath);
		m_Config.m_AssetBundleInfos.Add(lInfos);
		// Never lowered: publishing version 1 after 2 leaves 2.
		m_Config.m_BundleVersion = Math.Max(m_Config.m_BundleVersion, aVersion);
		Directory.CreateDirectory(Path.Combine(m_Server, "Config"));
		using (BinaryWriter lWriter = new BinaryWriter(File.Create(Path.Combine(m_Server, "Config", "bundles.bin"))))
		{
			OptzSerializer<AssetBundleData>.Write(lWriter, m_Config);
		}
	}
}
