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
	public void BackOnTheTitleScreenQuits()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
		Assert.True(EngineHost.QuitRequested);
	}
}
