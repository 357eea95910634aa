/*
 * Drives the booted game the way a player would, through EngineHost clicks, Escape presses and
 * timed engine runs, then checks which screens exist, ProgressionManager state and the active
 * scene name. Every input helper runs the engine afterwards so animations and scene loads settle
 * before the next assert. PlayIntro chains the title button and the three comic pages.
 * OpenMapWithProgress seeds stars and crystals before that chain, so the map is built from them
 * and the intro ends on the map. State reads a map node's lock state from its animator, so order
 * matters: seed progress first, then play the intro, then inspect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The main menu flow as a player clicks through it, on the game's own assets: title, comic strips,
/// campaign map, battlefield info, heroes, fight selector, pause, and the back key.
/// </summary>
public class MenuFlowTests : BootedTest
{
	/// <summary>
	/// Asserts that the click hit an enabled button; the name is the assert message, so a failure
	/// says which button was missing. The default of 2 seconds covers screen animations, and
	/// callers pass 3 where a scene load follows.
	/// </summary>
	private static void Click(string aName, float aSeconds = 2f)
	{
		Assert.True(EngineHost.Click(aName), aName);
		EngineHost.Run(aSeconds);
	}

	/// <summary>
	/// Escape acts as the back key; the tests below show it turning comic pages, closing popups and
	/// opening the quit prompt.
	/// </summary>
	private static void Back()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(2f);
	}

	// Title Play, then the three intro pages.
	private static void PlayIntro()
	{
		Click("Play");
		Click("Next");
		Click("Next");
		// The last page leads into a scene load, so it gets the longer wait.
		Click("Next", 3f);
	}

	// Stars on battlefields 1 and 2 (battlefield 3 reached) and some crystals, then the intro: the map.
	private static GameObject OpenMapWithProgress()
	{
		// Battlefield 1 gets two stars (true, true, false) and battlefield 2 gets two (true,
		// false, true), which makes 4 in all; the star checks and the "4/20" text below rest on
		// that total.
		ProgressionManager.Instance.SetNewStarsForBattlefield(1, new List<bool> { true, true, false });
		ProgressionManager.Instance.SetNewStarsForBattlefield(2, new List<bool> { true, false, true });
		// 1234 is displayed with a space as group separator, giving "1 234".
		CurrencyManager.Instance.UnspentCrystal = 1234;
		PlayIntro();
		Assert.NotNull(BattlefieldSelector.Instance);
		return CustomScreenManager.Instance.GetScreenContent(EScreen.BattlefieldSelector);
	}

	private static string State(GameObject aMap, int aBattlefield)
	{
		// Node names are zero padded to two digits, so battlefield 3 becomes "PNL_BtnFight03".
		Animator lPanel = aMap.transform.Find("Scroll/Map/PNL_BtnFight" + aBattlefield.ToString("00")).GetComponent<Animator>();
		// Returns the name of the first clip whose name matches the current layer 0 state, so
		// state names must equal clip names; a state matching no clip gives null, and every assert
		// on it then fails.
		foreach (AnimationClip lClip in lPanel.runtimeAnimatorController.animationClips)
		{
			if (lPanel.GetCurrentAnimatorStateInfo(0).IsName(lClip.name))
			{
				return lClip.name;
			}
		}
		return null;
	}

	[Fact]
	public void PlayShowsTheIntroComicStripsThenTheFirstBattlefieldsFightSelector()
	{
		Click("Play");
		ComicStripsScreen lComics = Object.FindObjectOfType<ComicStripsScreen>();
		Assert.Null(Object.FindObjectOfType<TitleScreen>());
		// The first page comes from the ComicStrips atlas; with no progress seeded, the intro ends
		// on battlefield 1's fight selector rather than on the map.
		Assert.Equal("Comic1_Page1", lComics.m_Image.SpriteName);
		Assert.Equal("ComicStrips", lComics.m_Image.Atlas.name);
		Click("Next");
		Assert.Equal("Comic1_Page2", lComics.m_Image.SpriteName);
		Click("Next");
		Click("Next", 3f);
		Assert.Null(Object.FindObjectOfType<ComicStripsScreen>());
		Assert.NotNull(Object.FindObjectOfType<FightSelector>());
		Assert.Equal(1, ProgressionManager.Instance.CurrentBattlefieldId);
		Assert.Equal("FightSelector_Inner", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheCampaignMapShowsProgressLocksStarsAndCrystals()
	{
		GameObject lMap = OpenMapWithProgress();
		// Battlefields 1 and 2 have stars, so 3 is the next one reached, and 4 stays locked.
		Assert.Equal("Reached", State(lMap, 1));
		Assert.Equal("Reached", State(lMap, 3));
		Assert.Equal("NotReached", State(lMap, 4));
		Transform lStars = lMap.transform.Find("Scroll/Map/PNL_BtnFight02/BTN_Fight/PNL_Stars");
		// The three star images of battlefield 2 mirror its seeded list: on, off, on.
		Assert.True(lStars.Find("IMG_Stars01_enabled").gameObject.activeSelf);
		Assert.True(lStars.Find("IMG_Stars02_disabled").gameObject.activeSelf);
		Assert.True(lStars.Find("IMG_Stars03_enabled").gameObject.activeSelf);
		// Battlefield 10 is a boss node that needs 20 stars; the text shows the 4 collected.
		Assert.Equal("4/20", lMap.transform.Find("Scroll/Map/PNL_BtnFight10/BTN_Fight/PNL_StarsRequired/TXT_NumStarsRequired").GetComponent<Text>().text);
		Assert.Equal("1 234", lMap.transform.Find("TXT_UnspentCrystals").GetComponent<Text>().text);
		// A battlefield not reached shows its lock and takes no click; a reached one takes it.
		Assert.True(lMap.transform.Find("Scroll/Map/PNL_BtnFight04/BTN_Fight/ICO_Lock").gameObject.activeSelf);
		// EngineHost.Click returns false when the named button does not take the click.
		Assert.False(EngineHost.Click("PNL_BtnFight04/BTN_Fight"));
		Assert.True(EngineHost.Click("PNL_BtnFight03/BTN_Fight"));
	}

	[Fact]
	public void ANewlyReachedBossWithEnoughStarsPlaysItsUnlock()
	{
		// Nine battlefields at three stars each gives 27 stars, which is above the 20 shown on
		// node 10. Setting LastReachedBattlefieldId to 10 marks the boss as newly reached.
		for (int i = 1; i <= 9; ++i)
		{
			ProgressionManager.Instance.SetNewStarsForBattlefield(i, new List<bool> { true, true, true });
		}
		ProgressionManager.Instance.LastReachedBattlefieldId = 10;
		PlayIntro();
		EngineHost.Run(2f);
		// The lock comes in, then opens.
		GameObject lMap = CustomScreenManager.Instance.GetScreenContent(EScreen.BattlefieldSelector);
		Assert.Equal("BossUnlocked", State(lMap, 10));
		// After the unlock plays, the id goes back to 0, so the unlock does not play again on a
		// later visit.
		Assert.Equal(0, ProgressionManager.Instance.LastReachedBattlefieldId);
	}

	[Fact]
	public void BattlefieldInfoThenThreeHeroesThenTheFightSelectorStartsAFight()
	{
		GameObject lMap = OpenMapWithProgress();
		// The button's onClick is invoked directly because every node's button is named BTN_Fight,
		// and a click by name would reach the wrong node.
		lMap.transform.Find("Scroll/Map/PNL_BtnFight03/BTN_Fight").GetComponent<ButtonIgloo>().onClick.Invoke();
		EngineHost.Run(1f);
		Assert.Equal("Battlefield 3", Object.FindObjectOfType<BattlefieldInfo>().m_Title.text);
		Click("BTN_Start", 3f);
		Assert.Null(BattlefieldSelector.Instance);
		Assert.NotNull(Object.FindObjectOfType<ToaSelectorScreen>());
		Click("BTN_Gali");
		Click("BTN_Onua");
		Click("BTN_Kopaka");
		Click("BTN_Continue");
		Assert.Null(Object.FindObjectOfType<ToaSelectorScreen>());
		Assert.NotNull(Object.FindObjectOfType<FightSelector>());
		// The heroes are kept in the order they were picked.
		Assert.Equal(new List<ETOA> { ETOA.Gali, ETOA.Onua, ETOA.Kopaka }, ProgressionManager.Instance.GetBattlefieldToas());
		// Fight 2 of battlefield 3 loads the scene "Battlefield_Inner_3".
		Click("BTN_Fight2", 3f);
		Assert.Equal(2, ProgressionManager.Instance.CurrentFightId);
		Assert.Equal("Battlefield_Inner_3", SceneManager.GetActiveScene().name);
		// The arena scene is empty: nothing tells the curtain that the fight has loaded.
		Assert.NotNull(Object.FindObjectOfType<TransitionStateReporter>());
	}

	[Fact]
	public void BackActsAsNextOnComicsClosesPopupsAndAsksToQuitOnTheMap()
	{
		Click("Play");
		// On the comics, Back turns the page like Next; two more presses finish the intro into the
		// fight selector.
		Back();
		Assert.Equal("Comic1_Page2", Object.FindObjectOfType<ComicStripsScreen>().m_Image.SpriteName);
		Back();
		Back();
		Click("BTN_Pause");
		Back();
		Assert.Null(Object.FindObjectOfType<PauseMenu>());
		Click("BTN_Pause");
		Click("BTN_Retreat", 3f);
		Assert.NotNull(BattlefieldSelector.Instance);
		// Every map node's button is named BTN_Fight; the click reaches the last one drawn.
		Click("BTN_Fight");
		Back();
		Assert.Null(Object.FindObjectOfType<BattlefieldInfo>());
		Back();
		Assert.NotNull(Object.FindObjectOfType<QuitConfirmMenu>());
	}

	[Fact]
	public void APauseMenuShownWithoutItsCallbacksResumesAndRetreats()
	{
		// Shown as a plain screen shower would show it, with no init info.
		void ShowPause()
		{
			// Shows the pause screen through ScreenManager directly, with the screen and layer
			// from EScreenMap, instead of through the pause button's route.
			BelmeZa.ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.FSelector_Pause_Options].m_Screen, EScreenMap.Value[EScreen.FSelector_Pause_Options].m_Layer);
			EngineHost.Run(1f);
		}
		PlayIntro();
		ShowPause();
		Click("BTN_Resume");
		Assert.Null(Object.FindObjectOfType<PauseMenu>());
		ShowPause();
		Click("BTN_Retreat", 3f);
		Assert.NotNull(BattlefieldSelector.Instance);
	}

	[Fact]
	public void AfterAWonFightRetreatAsksForConfirmation()
	{
		PlayIntro();
		// With a fight already won, Retreat shows a confirmation instead of leaving at once; Back
		// dismisses that confirmation and leaves the fight selector in place.
		ProgressionManager.Instance.CompleteNextFight_FOR_CHEAT();
		Click("BTN_Pause");
		Click("BTN_Retreat");
		Assert.NotNull(Object.FindObjectOfType<RetreatConfirmMenu>());
		Back();
		Assert.Null(Object.FindObjectOfType<RetreatConfirmMenu>());
		Assert.NotNull(Object.FindObjectOfType<FightSelector>());
		Click("BTN_Retreat");
		Click("BTN_Yes", 3f);
		Assert.NotNull(BattlefieldSelector.Instance);
		Assert.Null(Object.FindObjectOfType<FightSelector>());
	}
}
