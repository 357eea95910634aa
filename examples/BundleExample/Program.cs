// Example: asset bundles through ResourcesLoader, from a bundle "server" in a temp folder reached by
// a file:// URL. A first install, a server update, a repair and a download on demand, a broken upload,
// and a removal that outlasts a restart; each step prints what it gives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using BelmeZa;
using BelmeZa.ResourcesLoading;
using OptimizedSerialization;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	// The bundled prefabs, as mapped in Resources/RDataDictionary.json, and the bundles holding them.
	const string BANNER_GUID = "b2a1d3c4e5f60718293a4b5c6d7e8f90";
	const string POSTER_GUID = "c3b2e4d5f6071829304b5c6d7e8f9a01";
	const string BANNER = "ui/banner.assetbundle";
	const string POSTER = "ui/poster.assetbundle";

	static string s_Server;
	static readonly AssetBundleData s_Config = new AssetBundleData();

	static void Main()
	{
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "ExampleResources");
		var Root = Directory.CreateTempSubdirectory("bundles").FullName;
		try
		{
			Run(Root);
		}
		finally
		{
			Directory.Delete(Root, true);
		}
	}

	static void Run(string aRoot)
	{
		// The server's config sits one folder under its V{version}/ folders; the device keeps its
		// profile and bundles in its data folder.
		s_Server = Path.Combine(aRoot, "Server");
		EngineHost.DataPath = Path.Combine(aRoot, "Device");
		Publish(BANNER, BANNER_GUID, 1, "Banner v1");
		Publish(POSTER, POSTER_GUID, 1, "Poster v1");
		var Settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
		Settings.m_AssetsBundleRoot = "file://" + s_Server + "/Config/";
		Settings.m_AssetsBundleName = "bundles.bin";
		ResourcesLoader.OnAssetBundleError += (aError, aFile, aMessage) => Console.WriteLine("   OnAssetBundleError {0} {1}: {2}", aError, aFile.Replace("file://" + s_Server, "server:"), aMessage);
		// The framework's singleton, as ManagerLauncher makes it when the game starts.
		var Loader = ResourcesLoader.Instance;

		Console.WriteLine("1. First install");
		Loader.LoadConfig();
		Loader.CheckForUpdates(Settings);
		Frames();
		Console.WriteLine("   update size {0} bytes", Loader.UpdateSize);
		Loader.UpdateAllBundle();
		Frames();
		Console.WriteLine("   bundle version {0}; banner: {1}", Loader.AssetBundleVersion, Load(BANNER_GUID));

		Console.WriteLine("2. The server raises the banner to version 2");
		Publish(BANNER, BANNER_GUID, 2, "Banner v2");
		Loader.CheckForUpdates(Settings);
		Frames();
		Loader.UpdateAllBundle();
		Frames();
		Console.WriteLine("   bundle version {0}; banner: {1}", Loader.AssetBundleVersion, Load(BANNER_GUID));

		Console.WriteLine("3. The banner's file on the device is damaged; then the server raises the poster to version 2");
		// Where the loader keeps the banner's bundle on the device.
		File.WriteAllText(Path.Combine(EngineHost.DataPath, "SavedAssets", "ui_banner.assetbundle"), "damaged");
		Loader.UpdateRData(Settings);
		Frames();
		var Check = Loader.CheckFileIntegrity();
		Frames();
		Console.WriteLine("   integrity check lists: {0}", string.Join(", ", Check.Value.ConvertAll(aInfos => aInfos.m_Path)));
		var Progress = new ResourcesLoader.BundleDownloadProgress();
		Progress.Update += () => Console.WriteLine("   download progress {0:0.00}", Progress.Ratio);
		Loader.DownloadBundles(Check.Value, Progress);
		Frames();
		Console.WriteLine("   banner: {0}", Load(BANNER_GUID));
		Publish(POSTER, POSTER_GUID, 2, "Poster v2");
		Loader.UpdateRData(Settings);
		Frames();
		Console.WriteLine("   poster available: {0}", Loader.IsBundleAvailable(POSTER));
		Loader.LoadBundle(new RData(POSTER_GUID));
		Frames();
		Console.WriteLine("   after LoadBundle: poster available: {0}; poster: {1}", Loader.IsBundleAvailable(POSTER), Load(POSTER_GUID));

		Console.WriteLine("4. The server's upload of banner version 3 is cut short");
		Publish(BANNER, BANNER_GUID, 3, "Banner v3", true);
		Loader.CheckForUpdates(Settings);
		Frames();
		Loader.UpdateAllBundle();
		Frames();
		Console.WriteLine("   bundle version {0}; banner: {1}", Loader.AssetBundleVersion, Load(BANNER_GUID));

		Console.WriteLine("5. The poster is removed, and the game starts again");
		Loader.RemoveBundles(POSTER);
		EngineHost.Reset();
		Loader = ResourcesLoader.Instance;
		Loader.LoadConfig();
		Console.WriteLine("   banner available: {0}; banner: {1}", Loader.IsBundleAvailable(BANNER), Load(BANNER_GUID));
		Console.WriteLine("   poster available: {0}; poster: {1}", Loader.IsBundleAvailable(POSTER), Load(POSTER_GUID));
	}

	// Puts on the server a bundle holding the prefab of aGUID, a Text reading aText, and lists it in
	// the config. A broken upload is cut in half: not a bundle, and not the MD5 the config gives.
	static void Publish(string aPath, string aGUID, int aVersion, string aText, bool aBroken = false)
	{
		var Data = new RData(aGUID);
		var Prefab = new Dictionary<string, object> { ["name"] = Data.name, ["components"] = new[] { new Dictionary<string, string> { ["$type"] = "Text", ["m_Text"] = aText } } };
		var Bundle = JsonSerializer.SerializeToUtf8Bytes(new { assets = new Dictionary<string, object> { [Data.name] = Prefab } });
		var BundleFile = Path.Combine(s_Server, "V" + aVersion, aPath);
		Directory.CreateDirectory(Path.GetDirectoryName(BundleFile));
		File.WriteAllBytes(BundleFile, aBroken ? Bundle[..(Bundle.Length / 2)] : Bundle);

		var Infos = new BundleInfos(aPath, aVersion, Bundle.Length, MD5Hash.GetHash(Bundle), false, 0, string.Empty);
		Infos.m_BundleData.Add(new BundleData { m_RData = Data });
		s_Config.m_AssetBundleInfos.RemoveAll(aInfos => aInfos.m_Path == aPath);
		s_Config.m_AssetBundleInfos.Add(Infos);
		s_Config.m_BundleVersion = Math.Max(s_Config.m_BundleVersion, aVersion);
		Directory.CreateDirectory(Path.Combine(s_Server, "Config"));
		using (var Writer = new BinaryWriter(File.Create(Path.Combine(s_Server, "Config", "bundles.bin"))))
		{
			OptzSerializer<AssetBundleData>.Write(Writer, s_Config);
		}
	}

	// The loader's jobs run as coroutines: with a file:// server, a few frames see one through.
	static void Frames()
	{
		EngineHost.Run(0.5f);
	}

	// The text of the prefab of aGUID, loaded as the game loads an RData.
	static string Load(string aGUID)
	{
		var Data = new RData(aGUID);
		Data.Load();
		EngineHost.Run(0.5f);
		var Prefab = Data.target as GameObject;
		return Prefab == null ? "(nothing)" : "\"" + Prefab.GetComponent<Text>().text + "\"";
	}
}
