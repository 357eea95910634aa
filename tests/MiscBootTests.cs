using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Jobs that run on the booted game (debug build): the cheat console as a person clicks it, the
/// analytics events of the start, and the first tutorial's steps.
/// </summary>
public class MiscBootTests : BootedTest
{
	private readonly List<string> m_Log = new List<string>();

	protected override void Boot()
	{
		Application.logMessageReceived += OnLog;
		base.Boot();
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		UnityEngine.Debug.unityLogger.logEnabled = true;
		base.Dispose();
	}

	private void OnLog(string aMessage, string aStack, LogType aType)
	{
		m_Log.Add(aMessage);
	}

	// What "click LABEL" does when no UI object has that name.
	private static void Press(string aLabel)
	{
		Assert.True(EngineHost.PressGUIButton(aLabel), aLabel);
		EngineHost.Run(0.2f);
	}

	private static ECheatSection Section
	{
		get { return CheatModule.Instance.ActiveCheatSection.Section; }
	}

	[Fact]
	public void CheatConsole_CheatsOpensIt_ArrowsTurnTheSections_ButtonsRunTheirRowsCheat_GoToBF3Loads()
	{
		Assert.NotNull(Object.FindObjectOfType<FPSMeter>());
		Press("Cheats");
		Assert.NotNull(Object.FindObjectOfType<CheatConsole>());
		Assert.Equal(ECheatSection.Application, Section);
		Press("<<");
		Assert.Equal(ECheatSection.CombatScene, Section);
		for (int i = 0; i < 4; i++)
		{
			Press(">>");
		}
		Assert.Equal(ECheatSection.Crystal, Section);

		// Every row of a callback section shows GO: a press by that label reaches the first, "Set 0
		// crystals"; a press by a row's title reaches that row's GO.
		CurrencyManager.Instance.UnspentCrystal = 120;
		Press("GO");
		Assert.Equal(0, CurrencyManager.Instance.UnspentCrystal);
		Press("Add 500 crystals");
		Assert.Equal(500, CurrencyManager.Instance.UnspentCrystal);

		for (int i = 0; i < 3; i++)
		{
			Press("<<");
		}
		// Toggle log, then (log now OFF) Toggle FPS, then back the log.
		Press("ON");
		Assert.False(UnityEngine.Debug.unityLogger.logEnabled);
		Press("ON");
		Assert.Null(Object.FindObjectOfType<FPSMeter>());
		Press("OFF");
		Assert.True(UnityEngine.Debug.unityLogger.logEnabled);

		Press("Cheats");
		Assert.Null(Object.FindObjectOfType<CheatConsole>());

		// The first GO of the Application section: "Reset BF & Go to BF3F1", behind the loading screen.
		Press("Cheats");
		Press("GO");
		Assert.Equal(3, ProgressionManager.Instance.CurrentBattlefieldId);
		Assert.Equal(1, ProgressionManager.Instance.CurrentFightId);
		Assert.True(CheatModule.Instance.UsedLoadFightCheat);
		Assert.Null(Object.FindObjectOfType<TitleScreen>());
		Assert.NotNull(Object.FindObjectOfType<Loading>());
		EngineHost.Run(6f);
		Assert.Equal("Battlefield_Outer_2", SceneManager.GetActiveScene().name);
		Assert.Null(Object.FindObjectOfType<Loading>());
		// The console went with the menu's scene.
		Assert.Null(Object.FindObjectOfType<CheatConsole>());
	}

	[Fact]
	public void Analytics_TheStartOpensASessionWithTheDebugKeyThenLogsTheTitleScreen()
	{
		int lSession = m_Log.IndexOf("FlurryAndroid.Init(YOUR_ANDROID_DEBUG_API_KEY)");
		int lStart = m_Log.IndexOf("FlurryAndroid.LogEvent(StartApplication)");
		int lTitle = m_Log.IndexOf("FlurryAndroid.LogEvent(Screen : TitleScreen)");
		Assert.True(lSession >= 0 && lSession < lStart && lStart < lTitle, string.Join("\n", m_Log));
	}

	/// <summary>
	/// The arena's loader as it stands once a tutorial fight is set up, with its enemy.
	/// </summary>
	private static BattleLoaderTemp NewTutorialLoader(out GameObject aEnemy)
	{
		BattleLoaderTemp lLoader = new GameObject("BattleLoader").AddComponent<BattleLoaderTemp>();
		lLoader.enabled = false;
		GameObject lHud = new GameObject("HUD");
		lHud.SetActive(false);
		lLoader.m_HUDHeads = lHud.AddComponent<FightHud_ProgressionLogic>();
		aEnemy = new GameObject("Enemy");
		aEnemy.AddComponent<Character>();
		aEnemy.AddComponent<HealthHandler>().SetInitialLife_Partially(1000f, 1000f);
		TestSetup.Set(lLoader, "m_EnemiesGO", new[] { aEnemy });
		return lLoader;
	}

	[Fact]
	public void Tutorial_StepsAllowTheirActions_AdvanceOnFailuresOrOnTheEnemyHealthCap_AndLogTrackedSteps()
	{
		BattleLoaderTemp lLoader = NewTutorialLoader(out GameObject lEnemy);
		lLoader.m_HUDHeads.m_BlockButton = new GameObject("BTN_Block");
		lLoader.m_HUDHeads.m_BlockFeedback = new GameObject("Block feedback");
		lLoader.m_HUDHeads.m_BlockButton.SetActive(false);

		TutorialManager lTutorial = TutorialManager.Instance;
		Assert.True(lTutorial.IsTutorialCompleted);
		ProgressionManager.Instance.StartBattlefield(1);
		Assert.Equal(ETutorialStep.WeakAttack, lTutorial.CurrentStep);
		Assert.Contains("FlurryAndroid.LogEvent(Tutorial WeakAttack)", m_Log);
		Assert.True(lTutorial.IsPlayerEnableToAttack());
		Assert.False(lTutorial.IsPlayerEnableToBlock());
		Assert.False(lTutorial.IsPlayerEnableToPower());
		Assert.False(lTutorial.EnemyCanDie());

		List<ETutorialStep> lCompleted = new List<ETutorialStep>();
		lTutorial.OnStepCompleted += lCompleted.Add;
		for (int i = 0; i < 4; i++)
		{
			lTutorial.StepFailed();
		}
		EngineHost.Run(2f);
		Assert.Equal(ETutorialStep.WeakAttack, lTutorial.CurrentStep);
		// The fifth failure skips the step, after its one-second delay.
		lTutorial.StepFailed();
		EngineHost.Run(0.5f);
		Assert.True(lTutorial.GoingToNextStep);
		EngineHost.Run(1f);
		Assert.Equal(ETutorialStep.FreeFight1_1_1, lTutorial.CurrentStep);
		Assert.Equal(new List<ETutorialStep> { ETutorialStep.WeakAttack }, lCompleted);
		Assert.DoesNotContain("FlurryAndroid.LogEvent(Tutorial FreeFight1_1_1)", m_Log);

		// A free fight lasts until the enemy falls to its health cap (150).
		lEnemy.GetComponent<HealthHandler>().TakeDamage(800f);
		EngineHost.Run(0.5f);
		Assert.Equal(ETutorialStep.FreeFight1_1_1, lTutorial.CurrentStep);
		lEnemy.GetComponent<HealthHandler>().TakeDamage(60f);
		EngineHost.Run(0.5f);
		Assert.Equal(ETutorialStep.Block, lTutorial.CurrentStep);
		Assert.Contains("FlurryAndroid.LogEvent(Tutorial Block)", m_Log);
		Assert.True(lLoader.m_HUDHeads.m_BlockButton.activeSelf);
		Assert.True(lTutorial.IsPlayerEnableToBlock());
		Assert.False(lTutorial.IsPlayerEnableToAttack());
	}

	/// <summary>
	/// Steps skipped by failures between two health-capped steps of a fight: the later cap moves
	/// the tutorial on by one step only.
	/// </summary>
	[Fact]
	public void Tutorial_AHealthCapAfterSkippedStepsMovesOnOneStep()
	{
		NewTutorialLoader(out GameObject lEnemy);

		TutorialManager lTutorial = TutorialManager.Instance;
		TestSetup.Set(lTutorial, "m_CurrentStep", ETutorialStep.FreeFight1_3_1);
		TestSetup.Set(lTutorial, "m_CurrentFight", ETutorialScreen.ThirdBattle);
		lTutorial.StartTutorial();
		foreach (ETutorialStep lNext in new[] { ETutorialStep.Clash, ETutorialStep.FreeFight1_3_2 })
		{
			for (int i = 0; i < 5; i++)
			{
				lTutorial.StepFailed();
			}
			EngineHost.Run(1f);
			Assert.Equal(lNext, lTutorial.CurrentStep);
		}
		// FreeFight1_3_2 lasts until the enemy falls to its health cap (100).
		lEnemy.GetComponent<HealthHandler>().TakeDamage(900f);
		Assert.Equal(ETutorialStep.UnityForm, lTutorial.CurrentStep);
	}
}
