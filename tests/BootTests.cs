/*
 * Checks the state right after boot: the title screen with its play button shown and its animator
 * in the In state, the menu music and the ambience playing, each listed manager existing exactly
 * once with four of them children of the boot object, and Escape on the title screen asking to
 * quit after a second of frames.
 */
using System;
using BelmeZa;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BootTests : BootedTest
{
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
	public void ManagerLauncher_CreatesEachOfTheGamesManagersOnceUnderTheBootObject()
	{
		Transform lBoot = Object.FindObjectOfType<ApplicationManager>().transform;
		// Those already made are kept, not made again: the boot object's own, and CurrencyManager,
		// which the upgrade screen CustomScreenManager precaches asks for first.
		foreach (Type lType in new[] { typeof(SkillManager), typeof(CustomScreenManager), typeof(ProgressionManager), typeof(ScreenManager), typeof(CurrencyManager) })
		{
			Assert.Single(Object.FindObjectsOfType(lType));
		}
		foreach (Type lType in new[] { typeof(AudioManager), typeof(ResourcesLoader), typeof(Starter), typeof(TransitionManager) })
		{
			// Assert.Single checks there is exactly one and returns it; its parent must be the
			// boot object's own transform.
			Assert.Same(lBoot, ((Component)Assert.Single(Object.FindObjectsOfType(lType))).transform.parent);
		}
	}

	[Fact]
	public void BackOnTheTitleScreenQuits()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
		Assert.True(EngineHost.QuitRequested);
	}
}
