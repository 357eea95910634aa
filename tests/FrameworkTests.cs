/*
 * Checks three framework services on a small fixed asset set: loading an asset by key through the
 * registered loader, saving and loading profile data with versions, and changing screens on one
 * layer. CoreTest's constructor and Dispose run around every test. Each test therefore starts with
 * the static state cleared and its own temporary data folder, and the host's earlier paths are put
 * back afterwards.
 */
using System;
using System.IO;
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs a test on tests/Data/Core and a fresh data folder, and forgets what the game keeps in
/// statics (the RData dictionary and the lazily loaded assets) before and after it.
/// </summary>
public abstract class CoreTest : IDisposable
{
	protected const string SCREEN_A = "c0e0000000000000000000000000000a";
	protected const string SCREEN_B = "c0e0000000000000000000000000000b";

	/// <summary>
	/// Field initializers run before the constructor body, so these two fields hold the host paths
	/// from before the constructor overwrites them.
	/// </summary>
	private readonly string m_ResourcesPath = EngineHost.ResourcesPath;
	private readonly string m_DataPath = EngineHost.DataPath;

	protected CoreTest()
	{
		TestSetup.Forget();
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Data", "Core", "Resources");
		EngineHost.DataPath = Directory.CreateTempSubdirectory("core").FullName;
	}

	public void Dispose()
	{
		TestSetup.Forget();
		// The folder is deleted recursively while DataPath still points at it, and only then is
		// the saved path restored.
		Directory.Delete(EngineHost.DataPath, true);
		EngineHost.ResourcesPath = m_ResourcesPath;
		EngineHost.DataPath = m_DataPath;
	}
}

public class FrameworkTests : CoreTest
{
	[Fact]
	public void RData_LoadsItsAssetThroughTheRegisteredLoader()
	{
		ResourcesLoader lResources = ResourcesLoader.Instance;
		Assert.Same(lResources.gameObject, Data.Loader.GetInstance().gameObject);

		RData lData = new RData(SCREEN_A);
		Assert.NotNull(lData.Load());
		EngineHost.Run(0.1f);
		GameObject lAsset = lData.target as GameObject;
		Assert.Equal("ScreenA", lAsset.name);
		Assert.NotNull(lAsset.GetComponent<UIScreen>());
		Assert.Equal("ScreenB", new RData(SCREEN_B).target.name);
	}

	[Fact]
	public void ProfileManager_HandsANewerVersionToTheLoadCallback()
	{
		ProfileManager lProfiles = ProfileManager.Instance;
		lProfiles.Register("Part", null, aWriter => aWriter.Write("kept"), null, 3, true, false);
		lProfiles.SaveDataToFile("Part", true);

		int lVersion = -1;
		string lRead = null;
		// Re-registering the same key with version 1 shows that the load callback receives the
		// version written to the file (3), not the registered one.
		lProfiles.Register("Part", (aReader, aVersion) => { lVersion = aVersion; lRead = aReader.ReadString(); }, null, null, 1, true, false);
		Assert.Equal(ELoadResult.SUCCESS, lProfiles.LoadDataFromFile("Part", true));
		Assert.Equal(3, lVersion);
		Assert.Equal("kept", lRead);
		Assert.Equal(ELoadResult.FILE_NOT_FOUND, lProfiles.LoadDataFromFile("Part", false));
		Assert.Equal(ELoadResult.NOT_REGISTERED, lProfiles.LoadDataFromFile("Other", true));
	}

	[Fact]
	public void ScreenManager_ChangeScreenHidesTheOthersOfItsLayerOnly()
	{
		ResourcesLoader lResources = ResourcesLoader.Instance;
		ScreenManager lScreens = ScreenManager.Instance;
		UIScreen lFirst = null;
		UIScreen lPopup = null;
		UIScreen lNext = null;
		lScreens.ShowScreen(new RData(SCREEN_A), aShown => lFirst = aShown, ScreenManager.Layer.Default);
		lScreens.ShowScreen(new RData(SCREEN_A), aShown => lPopup = aShown, ScreenManager.Layer.Popup);
		EngineHost.Run(0.1f);
		Assert.False(lFirst == null);
		Assert.False(lPopup == null);

		lScreens.ChangeScreen(new RData(SCREEN_B), ScreenManager.Layer.Default, aShown => lNext = aShown);
		EngineHost.Run(0.1f);
		// Unity's overloaded == treats a destroyed object as null, so the Default-layer screen was
		// destroyed while the Popup-layer one survived.
		Assert.True(lFirst == null);
		Assert.Equal("ScreenB", lNext.name.Replace("(Clone)", ""));
		Assert.False(lNext == null);
		Assert.False(lPopup == null);
	}
}
