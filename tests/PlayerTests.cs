/*
 * Checks that the options screen's volume sliders persist. Each test boots the game, shows
 * BattlefieldSelector from the screen map and presses BTN_Options. Calling Boot again partway
 * through acts as a restart, after which the loaded volumes are read back.
 */
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>
/// The screens as Player drives them, on the game's own assets.
/// </summary>
public class PlayerTests : BootedTest
{
	protected override void Boot()
	{
		base.Boot();
		ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.BattlefieldSelector].m_Screen, EScreenMap.Value[EScreen.BattlefieldSelector].m_Layer);
		EngineHost.Run(1f);
		Assert.True(EngineHost.Click("BTN_Options"));
		EngineHost.Run(1f);
	}

	[Fact]
	public void VolumesDraggedInTheOptionsAreSavedOnCloseOrBackAndLoadedAtTheNextStart()
	{
		Assert.True(Program.Drag("SLD_Music", 0.25f));
		Assert.True(Program.Drag("SLD_SFX", 0.75f));
		EngineHost.Run(1f);
		Assert.True(EngineHost.Click("BTN_CloseOptions"));
		EngineHost.Run(1f);

		Boot();
		Assert.Equal(0.25f, AudioController.GetCategoryVolume("Music"));
		Assert.Equal(0.75f, AudioController.GetCategoryVolume("UISFX"));
		Assert.Equal(0.75f, GameObject.Find("SLD_SFX").GetComponent<SliderIgloo>().value);

		Assert.True(Program.Drag("SLD_Music", 1f));
		EngineHost.Run(1f);
		// Escape closes the options instead of the close button, and the next Boot shows the new
		// Music volume was saved too.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
		Assert.Null(GameObject.Find("BFSelector_Options(Clone)"));

		Boot();
		Assert.Equal(1f, AudioController.GetCategoryVolume("Music"));
	}
}
