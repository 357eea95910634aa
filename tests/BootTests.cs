using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The start as Player runs it, on the game's own assets and a fresh data folder; the statics that
/// outlive a reset (loaded assets, the analytics singleton) are forgotten before and after.
/// </summary>
public class BootTests : IDisposable
{
	public BootTests()
	{
		Forget();
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		Assert.True(Program.Boot(Directory.CreateTempSubdirectory("boot").FullName, true));
	}

	public void Dispose()
	{
		Forget();
	}

	internal static void Forget()
	{
		EngineHost.Reset();
		const BindingFlags lStatic = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(RDataDictionary).GetField("s_Values", lStatic).SetValue(null, null);
		typeof(EScreenMap).GetField("m_Mapper", lStatic).SetValue(null, null);
		typeof(ESoundBankMap).GetField("m_Mapper", lStatic).SetValue(null, null);
		typeof(EComicStripMap).GetField("m_Mapper", lStatic).SetValue(null, null);
		// The analytics singleton, once destroyed, stays gone for the rest of the process.
		typeof(Analytics.MonoSingleton<Analytics.Flurry>).GetField("s_IsDestroyed", lStatic).SetValue(null, false);
	}

	[Fact]
	public void BootShowsTheTitleScreenWithItsPlayButtonAndPlaysTheMenuAudio()
	{
		TitleScreen lTitle = Object.FindObjectOfType<TitleScreen>();
		Assert.NotNull(lTitle);
		Assert.True(lTitle.m_PlayButton.activeInHierarchy);
		Assert.True(lTitle.m_ShowButtonAnimator.GetBool("In"));
		Assert.True(lTitle.m_ShowButtonAnimator.GetCurrentAnimatorStateInfo(0).IsName("In"));
		Assert.True(AudioController.IsPlaying("Menu_Music"));
		Assert.True(AudioController.IsPlaying("Comic1_Ambience"));
	}

	[Fact]
	public void BackOnTheTitleScreenQuits()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
		Assert.True(EngineHost.QuitRequested);
	}
}
