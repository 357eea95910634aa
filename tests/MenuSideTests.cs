/*
 * Opens the battlefield selector's side screens and checks their texts, saved values and the side
 * effects of their buttons. Boot shows the selector after the base boot, and tests call Boot again
 * partway through to prove that a value survives a restart. Click and Back wait one second, and
 * Text reads a UI Text component by the name of its object. Dispose puts the language back to
 * en-US first, so a language picked in one test does not carry into the next.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The side screens of the battlefield selector (upgrade shop, options, language, credits, help,
/// popups, quit confirmation), opened from the selector, on the game's own assets.
/// </summary>
public class MenuSideTests : BootedTest
{
	public override void Dispose()
	{
		I2.Loc.LocalizationManager.CurrentLanguageCode = "en-US";
		base.Dispose();
	}

	protected override void Boot()
	{
		base.Boot();
		// Shown as the selector shows itself again on returning from the upgrade menu.
		ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.BattlefieldSelector].m_Screen, EScreenMap.Value[EScreen.BattlefieldSelector].m_Layer);
		EngineHost.Run(1f);
	}

	private static void Click(string aName)
	{
		Assert.True(EngineHost.Click(aName), aName);
		EngineHost.Run(1f);
	}

	private static void Back()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1f);
	}

	private static string Text(string aName)
	{
		// GameObject.Find only sees active objects and returns the first one with that name. A
		// missing object throws here instead of giving a wrong text.
		return GameObject.Find(aName).GetComponent<Text>().text;
	}

	[Fact]
	public void BuyingAnUpgradeSpendsItsCrystalsRaisesItsLevelAndIsSaved()
	{
		// 25 crystals; the first attack level costs 10, which leaves 15. BTN_Attack1 is the entry
		// selected when the shop opens, so BTN_Buy buys it.
		CurrencyManager.Instance.UnspentCrystal = 25;
		Click("BTN_Upgrade");
		Assert.Equal("25", Text("TXT_Crystals"));

		Click("BTN_Buy");
		Assert.Equal(15, CurrencyManager.Instance.UnspentCrystal);
		Assert.True(SkillManager.Instance.HasSkill(ESkill.COMBO_MOVE_1));
		Assert.Equal("15", Text("TXT_Crystals"));
		Assert.True(GameObject.Find("BTN_Attack1").transform.Find("PNL_Bought").gameObject.activeSelf);

		// Rebooting reloads the saved state: 15 unspent crystals and 10 spent on ATTACK.
		Boot();
		Assert.Equal(15, CurrencyManager.Instance.UnspentCrystal);
		Assert.Equal(10, SkillManager.Instance.GetSpentCrystalForUpgrade(EUpgrade.ATTACK));
	}

	[Fact]
	public void RefundingAllGivesTheSpentCrystalsBack()
	{
		CurrencyManager.Instance.UnspentCrystal = 25;
		Click("BTN_Upgrade");
		Click("BTN_Buy");
		Click("BTN_Defense1");
		Click("BTN_Buy");
		// Attack 1 and defense 1 at 10 each: 25 minus 20 leaves 5.
		Assert.Equal(5, CurrencyManager.Instance.UnspentCrystal);

		Click("BTN_Reset");
		// The refund is the 20 spent; the preview adds it to the 5 unspent crystals, giving 25.
		Assert.Equal("20", Text("TXT_YouGet"));
		// The preview counts the refund with the 5 unspent, so the first attack level shows affordable.
		Assert.Equal("25", Text("TXT_Crystals"));
		Assert.Equal("UI_BTN_BigRoundBlue_UI", GameObject.Find("BTN_Attack1").GetComponent<ImageIgloo>().SpriteName);
		Click("BTN_ConfirmReset");
		Assert.Equal(25, CurrencyManager.Instance.UnspentCrystal);
		// After confirming, every spent crystal is back as unspent.
		Assert.Equal(0, SkillManager.Instance.GetAllSpentCrystal());
		Assert.Equal("25", Text("TXT_Crystals"));
	}

	[Fact]
	public void AVolumeSetInTheOptionsIsSavedOnCloseAndLoadedAtTheNextStart()
	{
		Click("BTN_Options");
		// A click on the music slider sets the Music category to 0.5; closing the options saves
		// it, and the reboot reads it back.
		Click("SLD_Music");
		Assert.Equal(0.5f, AudioController.GetCategoryVolume("Music"));
		Click("BTN_CloseOptions");
		Assert.Null(GameObject.Find("BFSelector_Options(Clone)"));

		Boot();
		Assert.Equal(0.5f, AudioController.GetCategoryVolume("Music"));
	}

	[Fact]
	public void PickingALanguageSwitchesTheTexts()
	{
		Click("BTN_Options");
		Click("BTN_Language");
		// The button for the language currently in use is disabled, so it cannot be picked again.
		Assert.False(GameObject.Find("BTN_English").GetComponent<Button>().interactable);

		Click("BTN_French");
		Assert.Equal("fr", I2.Loc.LocalizationManager.CurrentLanguageCode);
		// The option texts switch at once, with no reload.
		Assert.Equal("Musique", Text("TXT_Music"));
		Assert.False(GameObject.Find("BTN_French").GetComponent<Button>().interactable);
		Click("BTN_CloseLanguage");
		Assert.Null(GameObject.Find("LanguageChoicePopup(Clone)"));
	}

	[Fact]
	public void CreditsRollOverTheHiddenSelectorAndCloseByThemselves()
	{
		Click("BTN_Options");
		Click("BTN_Credits");
		Transform lScroll = GameObject.Find("Credits(Clone)").transform.Find("Viewport/Scroll");
		// The first line of the scroll is its title and the third line is an entry.
		Assert.Equal("Credits", lScroll.GetChild(0).GetComponent<Text>().text);
		Assert.Equal("Programmer One", lScroll.GetChild(2).GetComponent<Text>().text);
		// While the credits roll, the selector's first screen camera is off.
		Assert.False(BattlefieldSelector.Instance.m_ScreenCameras[0].gameObject.activeSelf);

		// With no input, the credits close within 5 seconds and the selector's camera comes back
		// on.
		EngineHost.Run(5f);
		Assert.Null(GameObject.Find("Credits(Clone)"));
		Assert.True(BattlefieldSelector.Instance.m_ScreenCameras[0].gameObject.activeSelf);
	}

	[Fact]
	public void HelpPagesTurnWithNextAndPrevious()
	{
		Click("BTN_Help");
		// There are three help pages, counted from 1.
		Assert.Equal("1 / 3", Text("TXT_SlideCount"));
		Assert.Equal("Battlefields", Text("TXT_Title"));

		Click("BTN_Next");
		Assert.Equal("2 / 3", Text("TXT_SlideCount"));
		// Each page is instantiated when it is shown, and the page it replaces is destroyed.
		Assert.True(GameObject.Find("HelpPage02(Clone)").activeInHierarchy);
		Assert.Null(GameObject.Find("HelpPage01(Clone)"));
		Click("BTN_Previous");
		Assert.Equal("Battlefields", Text("TXT_Title"));
		Assert.True(GameObject.Find("HelpPage01(Clone)").activeInHierarchy);
	}

	[Fact]
	public void APageNotLoadedWhenItsSlideOutEndsStillSlidesIn()
	{
		Click("BTN_Help");
		// The second press lands before the first slide out ends, while the third page is not loaded yet.
		Assert.True(EngineHost.Click("BTN_Next"));
		Assert.True(EngineHost.Click("BTN_Next"));
		EngineHost.Run(1f);
		Assert.True(GameObject.Find("HelpPage03(Clone)").activeInHierarchy);
		Assert.True(GameObject.Find("Pages").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Shown"));
	}

	[Fact]
	public void HelpFromTheUpgradeShopShowsTheSelectedSkill()
	{
		Click("BTN_Upgrade");
		// The help shows whichever skill is selected in the shop, here Spirit 2, with its title,
		// category, cost and icon sprite.
		Click("BTN_Spirit2");
		Click("BTN_HelpUpgrade");
		Assert.Equal("Unity Meter 1", Text("TXT_Title"));
		Assert.Equal("Spirit Animal", Text("TXT_Category"));
		Assert.Equal("20", Text("TXT_Cost"));
		ImageIgloo lIcon = GameObject.Find("PNL_SkillFrame").GetComponentInChildren<ImageIgloo>();
		Assert.Equal("ICO_Spirit_2", lIcon.SpriteName);
		Assert.Equal(8f, lIcon.sprite.rect.width);
	}

	[Fact]
	public void TheUpcomingContentPopupShowsItsTermAndCloses()
	{
		CustomScreenManager.Instance.GetScreenContent(EScreen.BattlefieldSelector).GetComponent<BattlefieldSelector_ProgressionLogic>().WaitingForSecondHYPopup();
		EngineHost.Run(1f);
		// The term must translate to something non-empty, otherwise the equality below would prove
		// nothing.
		string lText = I2.Loc.LocalizationManager.GetTermTranslation("UI_Screen_BattlefiedSelector/UpcomingContent_txt");
		Assert.NotEqual("", lText);
		Assert.Equal(lText, Text("TXT_Message"));
		Click("BTN_ClosePopupInfo");
		Assert.Null(GameObject.Find("PopupInfo(Clone)"));
	}

	[Fact]
	public void ConfirmingTheQuitPromptQuitsAndBackClosesIt()
	{
		// On the selector, Back opens the quit prompt, and a second Back closes it without
		// quitting.
		Back();
		Assert.NotNull(GameObject.Find("QuitConfirm(Clone)"));
		Back();
		Assert.Null(GameObject.Find("QuitConfirm(Clone)"));
		Assert.False(EngineHost.QuitRequested);

		Back();
		// Only BTN_Yes raises EngineHost.QuitRequested.
		Click("BTN_Yes");
		Assert.True(EngineHost.QuitRequested);
	}
}
