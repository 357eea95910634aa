using System;
using System.Collections.Generic;
using System.Reflection;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestSetup;
using Object = UnityEngine.Object;

public class FightTests : FightTest
{
	private static TacticSetup Tactic(int aScore, params ActionData[] aActions)
	{
		TacticData lData = ScriptableObject.CreateInstance<TacticData>();
		lData.Actions = new List<ActionData>(aActions);
		return new TacticSetup { m_Tactic = lData, m_DefaultScore = aScore, m_ScoreAddedWhenSuccess = 2 };
	}

	private static ActionData Act(AI_Action aType, AttackData aAttack = null)
	{
		ActionData lAction = ScriptableObject.CreateInstance<ActionData>();
		lAction.ActionType = aType;
		lAction.Attack = aAttack;
		return lAction;
	}

	private QTEWindowHandler Window { get { return m_Toa.GetComponent<QTEWindowHandler>(); } }

	/// <summary>
	/// Raises one of the loader's events as the loader does, to every handler.
	/// </summary>
	private void Raise(string aEvent, params object[] aArgs)
	{
		foreach (Delegate lHandler in ((Delegate)typeof(BattleLoaderTemp).GetField(aEvent, ANY).GetValue(m_Loader)).GetInvocationList())
		{
			lHandler.DynamicInvoke(aArgs);
		}
	}

	/// <summary>
	/// Runs the fight for aSeconds and gives the exceptions logged meanwhile.
	/// </summary>
	private static List<string> ThrownWithin(float aSeconds)
	{
		List<string> lThrown = new List<string>();
		Application.LogCallback lOnLog = (aMessage, aStack, aType) => { if (aType == LogType.Exception) lThrown.Add(aMessage + aStack); };
		Application.logMessageReceived += lOnLog;
		EngineHost.Run(aSeconds);
		Application.logMessageReceived -= lOnLog;
		return lThrown;
	}

	private bool Prompt(QTE_Type aType)
	{
		return Window.IsQTEStarted && QTEScreen.ActiveScreen.CurrentQTEType == aType;
	}

	private void TapWhenPrompted(QTE_Type aType = QTE_Type.SimpleTap)
	{
		Assert.True(RunUntil(() => Prompt(aType)), "no " + aType + " prompt");
		EngineHost.Tap(100f, 100f);
	}

	/// <summary>
	/// The lead tap on Ready, a timed tap, a tap chain 100, 101, 102, then a choice of the swipes the
	/// owned combo skills unlock:
	/// Right (COMBO_MOVE_1) and Up (COMBO_MOVE_2) for 20 crystals spent, Right only for 10; an Up swipe
	/// lands only once Up is unlocked.
	/// </summary>
	[Theory]
	[InlineData(20, 890f)]
	[InlineData(10, 940f)]
	public void WeakChain_EndsInAChoiceOfTheUnlockedSwipes(int aSpent, float aEnemyHealth)
	{
		NewFight();
		m_Skills.SetSpentCrystalForUpgrade(EUpgrade.ATTACK, aSpent);
		foreach (float lHealth in new[] { 990f, 970f, 940f })
		{
			TapWhenPrompted(lHealth == 970f ? QTE_Type.TimedTap : QTE_Type.SimpleTap);
			Assert.True(RunUntil(() => Health(m_Enemy) == lHealth), "chain broke before " + lHealth);
		}
		Assert.True(RunUntil(() => Prompt(QTE_Type.ChoiceSwipe)));
		Assert.Equal(aSpent > 10, m_Screen.ChoiceSwipe.Up.activeSelf);
		Assert.True(m_Screen.ChoiceSwipe.Right.activeSelf);
		EngineHost.Swipe(640f, 300f, 640f, 600f);
		EngineHost.Run(2f);
		Assert.Equal(aEnemyHealth, Health(m_Enemy));
	}

	/// <summary>
	/// The enemy's dodge opportunity gives the Toa a timed tap: missed, the dodge fails; taken, the
	/// Toa dodges, or counters with its dodge attack once it owns a retribution skill.
	/// </summary>
	[Theory]
	[InlineData(false, 0, "Hurt", 1000f)]
	[InlineData(true, 0, "Dodge", 1000f)]
	[InlineData(true, 10, "Attack", 960f)]
	public void DodgeOpportunity_TheTimedTapDecidesTheDodge(bool aTap, int aDefenseSpent, string aState, float aEnemyHealth)
	{
		NewFight();
		m_Skills.SetSpentCrystalForUpgrade(EUpgrade.DEFENSE, aDefenseSpent);
		m_Enemy.GetComponent<AIController>().OpponentDodgeOpportunityStart();
		Assert.True(Prompt(QTE_Type.TimedTap));
		if (aTap)
		{
			EngineHost.Tap(100f, 100f);
		}
		Assert.True(RunUntil(() => InState(m_Toa, aState)));
		EngineHost.Run(1f);
		Assert.Equal(aEnemyHealth, Health(m_Enemy));
	}

	/// <summary>
	/// On Ready the enemy takes the tactic with the best score; its attack lands once in range and
	/// the tactic earns its success points.
	/// </summary>
	[Fact]
	public void EnemyAI_PlaysTheBestScoredTactic()
	{
		TacticSetup lA = Tactic(1, Act(AI_Action.Attack, NewAttack(AttackID.Attack_Weak_Ground_100, NewHit(40))));
		TacticSetup lB = Tactic(5, Act(AI_Action.Attack, NewAttack(AttackID.Attack_Weak_Ground_101, NewHit(60))));
		NewFight(lA, lB);
		TacticSetup lChosen = m_Enemy.GetComponent<AIController>().CurrentTactic;
		int lScore = lChosen.m_CurrentScore;
		Assert.True(RunUntil(() => Health(m_Toa) < 1000f));
		Assert.Equal(940f, Health(m_Toa));
		Assert.Same(lB, lChosen);
		Assert.Equal(lScore + 2, lChosen.m_CurrentScore);
	}

	/// <summary>
	/// An enemy waiting to counter, or to break the combo, takes the Toa's dodgeable hit as its cue:
	/// the hit is lost and the enemy's own attack lands instead.
	/// </summary>
	[Theory]
	[InlineData(AI_Action.CounterAttack)]
	[InlineData(AI_Action.ComboBreaker)]
	public void EnemyCounter_TurnsTheToaHitIntoItsOwnAttack(AI_Action aAction)
	{
		AttackData lAnswer = NewAttack(AttackID.Attack_Weak_Ground_101, NewHit(60));
		ActionData lWait = Act(aAction, aAction == AI_Action.ComboBreaker ? lAnswer : null);
		lWait.CounterAttack = ScriptableObject.CreateInstance<ActionCounterData>();
		lWait.CounterAttack.AttackData = lAnswer;
		lWait.CounterAttack.WaitTimeCounterAttack = 5f;
		lWait.ComboBreaker = ScriptableObject.CreateInstance<ActionBreakerData>();
		lWait.ComboBreaker.Duration = 5f;
		NewFight(Tactic(1, lWait));
		TapWhenPrompted();
		Assert.True(RunUntil(() => Health(m_Toa) < 1000f));
		Assert.Equal(940f, Health(m_Toa));
		Assert.Equal(1000f, Health(m_Enemy));
	}

	[Fact]
	public void EnemyBlock_CutsTheToaHitByItsEfficiency()
	{
		ActionData lBlock = Act(AI_Action.Block);
		lBlock.Block = ScriptableObject.CreateInstance<ActionBlockData>();
		lBlock.Block.m_TimeBlock = 5f;
		lBlock.Block.m_WaitTimeAttack = 5f;
		lBlock.Block.m_Efficiency = 0.75f;
		NewFight(Tactic(1, lBlock));
		Assert.True(RunUntil(() => m_Enemy.GetComponent<BlockHandler>().IsBlocking));
		TapWhenPrompted();
		Assert.True(RunUntil(() => Health(m_Enemy) < 1000f));
		Assert.Equal(997.5f, Health(m_Enemy));
	}

	/// <summary>
	/// A hit that may not kill leaves the Toa at 1; a killing one ends the Toa; an enemy is never
	/// spared.
	/// </summary>
	[Theory]
	[InlineData(true, false, EHitResult.SUFFERED_DAMAGE | EHitResult.DEATH_PREVENTED, 1f)]
	[InlineData(true, true, EHitResult.SUFFERED_DAMAGE | EHitResult.CAUSED_DEATH, 0f)]
	[InlineData(false, false, EHitResult.SUFFERED_DAMAGE | EHitResult.CAUSED_DEATH, 0f)]
	public void ReceiveHit_KillsUnlessTheHitMayNotKillAPlayer(bool aOnToa, bool aCanKill, EHitResult aResult, float aHealth)
	{
		NewFight();
		GameObject lTarget = aOnToa ? m_Toa : m_Enemy;
		GameObject lSource = aOnToa ? m_Enemy : m_Toa;
		lTarget.GetComponent<HealthHandler>().SetInitialLife_Partially(1000f, 50f);
		Hit lHit = new Hit { BaseHit = NewHit(80), CanKill = aCanKill, HitSourcePosition = lSource.transform.position };
		Assert.Equal(aResult, lTarget.GetComponent<HurtHandler>().ReceiveHit(lHit));
		Assert.Equal(aHealth, Health(lTarget));
	}

	/// <summary>
	/// With the second breath skill a killing blow sends the Toa to its knees instead: a quarter of
	/// its health comes back, and once the bar has filled it stands up; without it the Toa dies.
	/// </summary>
	[Theory]
	[InlineData(30, 250f, 1)]
	[InlineData(20, 0f, 0)]
	public void SecondBreath_RevivesTheToaOnceWithTheSkill(int aDefenseBought, float aHealth, int aAliveToas)
	{
		m_DefenseBought = aDefenseBought;
		NewFight();
		m_Toa.GetComponent<HealthHandler>().SetInitialLife_Partially(1000f, 50f);
		Hit lHit = new Hit { BaseHit = NewHit(80), CanKill = true, HitSourcePosition = m_Enemy.transform.position };
		m_Toa.GetComponent<HurtHandler>().ReceiveHit(lHit);
		EngineHost.Run(1f);
		Assert.Equal(aHealth, Health(m_Toa));
		Assert.Equal(aAliveToas, ProgressionManager.Instance.RemainingAliveTOAAmount);
		if (aHealth > 0f)
		{
			Assert.True(InState(m_Toa, "Loss_Idle"));
			m_Toa.GetComponent<SecondBreathHandler>().HealthBarFullyLerped();
			Assert.True(RunUntil(() => InState(m_Toa, "Ready")));
		}
	}

	/// <summary>
	/// The killing blow on the enemy spills its crystal reward, which flies to the Toa and is
	/// counted for the fight.
	/// </summary>
	[Fact]
	public void EnemyDeath_SpillsItsCrystalsIntoTheToa()
	{
		NewFight();
		m_Enemy.GetComponent<HealthHandler>().SetInitialLife_Partially(1000f, 10f);
		TapWhenPrompted();
		Assert.True(RunUntil(() => m_Loader.m_CrystalGOList[0].activeSelf));
		Assert.Equal(0f, Health(m_Enemy));
		Assert.Equal(3, ProgressionManager.Instance.WonCrystalsFromEnemyInFight);
		Assert.All(m_Loader.m_CrystalGOList, c => Assert.True(c.activeSelf && c.transform.position.y > 0f));
		Assert.True(RunUntil(() => !m_Loader.m_CrystalGOList.Exists(c => c.activeSelf), 8f));
		Assert.All(m_Loader.m_CrystalFXGOList, c => Assert.Equal(m_Toa.transform.position, c.transform.position));
	}

	/// <summary>
	/// After the fight the result screen pays the crystal bonus of each objective met for the first
	/// time plus the crystals taken from enemies, and reveals the new stars one after the other.
	/// </summary>
	[Theory]
	[InlineData(false, 33, 30)]
	[InlineData(true, 3, 0)]
	public void ResultScreen_PaysNewStarsAndEnemyCrystals(bool aStarsOwned, int aCrystals, int aShownBonus)
	{
		ProgressionManager lProgression = Add<ProgressionManager>(null, "Progression");
		lProgression.m_ProgressionStatsValues = ScriptableObject.CreateInstance<ProgressionStatsValues>();
		lProgression.m_ProgressionStatsValues.m_BattlefieldFights = new List<ProgressionStatsValues.BattlefieldWithFights>();
		for (int i = 0; i < 4; i++)
		{
			lProgression.m_ProgressionStatsValues.m_BattlefieldFights.Add(new ProgressionStatsValues.BattlefieldWithFights { m_StarCrystalBonus = new List<int> { 10, 20, 30 } });
		}
		NewSkills();
		EngineHost.Step();
		lProgression.StartBattlefield(3);
		List<bool> lObjectives = new List<bool> { true, true, false };
		if (aStarsOwned)
		{
			lProgression.SetNewStarsForCurrentBattlefield(lObjectives);
		}

		ResultScreen lScreen = Add<ResultScreen>(null, "ResultScreen", false);
		GameObject lRoot = lScreen.gameObject;
		lScreen.m_WinGO = new GameObject("Win");
		lScreen.m_LoseGO = new GameObject("Lose");
		lScreen.m_CompletedObjectiveStars = new List<GameObject>();
		lScreen.m_UncompletedObjectiveStars = new List<GameObject>();
		lScreen.m_BonusForObjectiveText = new List<Text>();
		for (int i = 0; i < 3; i++)
		{
			lScreen.m_CompletedObjectiveStars.Add(Add<Animator>(lRoot, "Star" + i).gameObject);
			lScreen.m_UncompletedObjectiveStars.Add(new GameObject("NoStar" + i));
			lScreen.m_BonusForObjectiveText.Add(Add<Text>(lRoot, "Bonus" + i));
		}
		lScreen.m_RewardAmountGO = Add<Text>(lRoot, "Reward");
		lScreen.m_BonusAmountGO = Add<Text>(lRoot, "Bonus");
		lScreen.m_RewardGO = new GameObject("RewardShown");
		lScreen.m_NoRewardGO = new GameObject("NoReward");
		lScreen.m_BonusGO = new GameObject("BonusShown");
		lScreen.m_NoBonusGO = new GameObject("NoBonus");
		lScreen.m_TextObjectiveThree = Add<Text>(lRoot, "Objective3");
		lScreen.m_UpgradeButton = new GameObject("Upgrade");
		lScreen.m_ReplayButton = Add<ButtonIgloo>(lRoot, "Replay");
		lScreen.m_NextButton = Add<ButtonIgloo>(lRoot, "Next");
		lScreen.m_NextButton.gameObject.AddComponent<ScreenShowerWithCallback>();
		lScreen.m_TutorialFeedbackData = new RData();
		Set(lScreen.m_TutorialFeedbackData, "m_Target", new GameObject("Feedback"));
		lScreen.InitInfos(new ResultScreenStruct { m_HasWon = true, m_ObjectiveCompleted = lObjectives, m_CrystalAcquiredFromEnemy = 3 });
		lRoot.SetActive(true);
		EngineHost.Step();

		Assert.Equal(aCrystals, CurrencyManager.Instance.UnspentCrystal);
		Assert.Equal(!aStarsOwned, !lScreen.m_CompletedObjectiveStars[1].activeSelf);
		EngineHost.Run(6f);
		Assert.Equal(new[] { true, true, false }, lScreen.m_CompletedObjectiveStars.ConvertAll(g => g.activeSelf));
		Assert.Equal(new List<bool> { true, true, false }, lProgression.GetCurrentBattlefieldStars());
		Assert.Equal(aShownBonus.ToString(), lScreen.m_RewardAmountGO.text);
		Assert.Equal("3", lScreen.m_BonusAmountGO.text);
	}

	/// <summary>
	/// A clash waits for the Toa's hit, then a tug of war: taps beat the enemy's force, none lose.
	/// </summary>
	[Theory]
	[InlineData(4, true)]
	[InlineData(0, false)]
	public void Clash_TheTugOfWarTapsDecideTheWinner(int aTaps, bool aToaWins)
	{
		ActionData lClash = Act(AI_Action.Clash);
		lClash.Clash = ScriptableObject.CreateInstance<ActionClashData>();
		lClash.Clash.WaitTimeAttack = 5f;
		lClash.Clash.QTE_EnemyForceCurve = Line(1f, 1f, 2f);
		lClash.Clash.QTE_PlayerForcePerTap = 2f;
		lClash.Clash.QTE_ForceToReach = 5f;
		NewFight(Tactic(1, lClash));
		TapWhenPrompted();
		Assert.True(RunUntil(() => Prompt(QTE_Type.TugOfWar)));
		Assert.Equal(1000f, Health(m_Enemy));
		for (int i = 0; i < aTaps; i++)
		{
			EngineHost.Tap(100f, 100f);
		}
		Assert.True(RunUntil(() => !TugOfWarHandler.Instance.IsTugOfWarActive));
		Assert.Equal(aToaWins, m_Toa.GetComponent<Animator>().GetBool("IsTugOfWarWin"));
		Assert.Equal(!aToaWins, m_Enemy.GetComponent<Animator>().GetBool("IsTugOfWarWin"));
	}

	/// <summary>
	/// The enemy's shadow trap holds the Toa and drains its health, and its unity if set to, while
	/// the freeing prompt runs: taps free it, otherwise the drain stops at 1 health and the prompt
	/// ends as a failure; either way the Toa may generate unity again.
	/// </summary>
	[Theory]
	[InlineData(4, "Good", false)]
	[InlineData(0, "Bad", false)]
	[InlineData(4, "Good", true)]
	[InlineData(0, "Bad", true)]
	public void ShadowTrap_TapsFreeTheToaBeforeTheDrain(int aTaps, string aFeedback, bool aDrainsUnity)
	{
		EnemySummonData lData = ScriptableObject.CreateInstance<EnemySummonData>();
		lData.SummonId = AI_Summon_ID.Shadow_Trap_Fire;
		lData.Hit = NewHit(20);
		lData.Hit.id_Hurt = HurtID.Hurt_Spirit_Trap_Fire_901;
		lData.HPDepleter = true;
		lData.DamagePerSecond = 600f;
		lData.QTE_ForceToReach = 5f;
		lData.QTE_PlayerForcePerTap = 2f;
		lData.QTE_OpposedForceSpeed = 1f;
		lData.UnityDepleter = aDrainsUnity;
		lData.UnityPointsReducedPerSecond = 10f;
		ActionData lSummon = Act(AI_Action.Summon);
		lSummon.Summon = lData;
		lSummon.DelayBeforeAction = 0.5f;

		GameObject lTrap = new GameObject("ShadowTrap");
		lTrap.SetActive(false);
		Animator lTrapAnimator = Anim(lTrap, St("Idle", "", 1f, To("Attack", "Start")),
			St("Attack", "SummonAttack", 0.2f, To("Done", "Stop")), St("Done", "SummonAttackDone", 0.2f));
		EnemySummonHandler.SummonAI lSummonAI = new EnemySummonHandler.SummonAI { m_SummonId = AI_Summon_ID.Shadow_Trap_Fire,
			m_Summon = lTrap, m_SummonAnimator = lTrapAnimator, m_StateEventDispatcher = lTrap.AddComponent<AnimatorStateChangeDispatcher>() };
		NewFight(Tactic(1, lSummon));
		m_Enemy.GetComponent<EnemySummonHandler>().m_Summons.Add(lSummonAI);
		UnityHandler lUnity = m_Toa.GetComponent<UnityHandler>();
		lUnity.CHEATS_ADD_PERCENT(0.5f);

		Assert.True(RunUntil(() => Prompt(QTE_Type.FreeingSpirit)));
		Assert.True(InState(m_Toa, "HurtSummon"));
		for (int i = 0; i < aTaps; i++)
		{
			EngineHost.Tap(100f, 100f);
		}
		Assert.True(RunUntil(() => !m_Enemy.GetComponent<EnemySummonHandler>().SummonActive));
		EngineHost.Run(0.2f);
		Assert.True(InState(m_Toa, "Ready"));
		Assert.Equal(aTaps > 0, Health(m_Toa) > 1f);
		Assert.True(m_Screen.FreeingSpirit.m_TapController.GetCurrentAnimatorStateInfo(0).IsTag(aFeedback));
		Assert.True(lUnity.CanGenerateUnity);
	}

	/// <summary>
	/// A swipe prompt reads the finger's direction: the asked one succeeds, another fails; the
	/// summon boost counts only right swipes.
	/// </summary>
	[Theory]
	[InlineData(QTE_Type.SimpleSwipe, 1, 300f, 700f, true, 0f)]
	[InlineData(QTE_Type.SimpleSwipe, 1, 700f, 300f, false, 0f)]
	[InlineData(QTE_Type.SummonBoost, 2, 700f, 300f, false, 0f)]
	public void SwipePrompts_ReadTheSwipeDirection(QTE_Type aType, int aSwipes, float aFromX, float aToX, bool aSuccess, float aBoost)
	{
		NewFight();
		BaseQTEEventArgs lResult = null;
		Window.StartQTE(new BaseQTEParams { QTEType = aType, Direction = SwipeDirection.Right, Duration = 1.5f }, 3f, 1f);
		Window.QTECompleted += r => lResult = r;
		for (int i = 0; i < aSwipes; i++)
		{
			EngineHost.Swipe(aFromX, 360f, aToX, 360f);
			EngineHost.Run(0.3f);
		}
		Assert.True(RunUntil(() => lResult != null));
		Assert.Equal(aSuccess, lResult.IsSuccess);
		Assert.Equal(aBoost, (lResult as SummonBoostQTEEventArgs)?.boostMultiplier ?? 0f);
	}

	/// <summary>
	/// The summon cutscene, placed where its clip says, opens the boost prompt, where right swipes
	/// raise the summoner's damage multiplier for the summon's own hit.
	/// </summary>
	[Theory]
	[InlineData(2, 800f)]
	[InlineData(0, 900f)]
	public void Summon_RightSwipesBoostTheSummonHit(int aSwipes, float aEnemyHealth)
	{
		NewFight();
		Cutscene(ECutsceneId.SUMMON_IKIR, (0.05f, "MoveTo", "(1,0,2)"), (0.1f, "SendCustomAnimEvent", "StartQTE"),
			(0.5f, "SendCustomAnimEvent", "SummonHit"), (1f, "End", null));
		SummonHandler lSummon = m_Toa.GetComponent<SummonHandler>();
		lSummon.StartSummon();
		Assert.True(RunUntil(() => Prompt(QTE_Type.SummonBoost)));
		Assert.Equal(new Vector3(1f, 0f, 2f), Object.FindObjectOfType<CutsceneController>().transform.position);
		for (int i = 0; i < aSwipes; i++)
		{
			EngineHost.Swipe(300f, 360f, 700f, 360f);
		}
		Assert.True(RunUntil(() => !lSummon.IsInSummon, 5f));
		Assert.Equal(aEnemyHealth, Health(m_Enemy));
	}

	/// <summary>
	/// With a full meter the unity cutscene opens the circle prompt; the circles drawn set the
	/// form's attack bonus, which the Toa's hits carry once the form runs.
	/// </summary>
	[Fact]
	public void UnityForm_CirclesDrawnBoostTheToaHits()
	{
		NewFight();
		Cutscene(ECutsceneId.UNITY_TAHU, (0.1f, "SendCustomAnimEvent", "StartQTE"), (1f, "End", null));
		UnityHandler lUnity = m_Toa.GetComponent<UnityHandler>();
		lUnity.m_QTEDuration = 30f;
		lUnity.ForceUnityReady();
		lUnity.StartUnity();
		Assert.True(RunUntil(() => Prompt(QTE_Type.UnityBoost)));
		List<Vector2> lCircle = new List<Vector2>();
		for (int i = 0; i <= 24; i++)
		{
			float lAngle = i * Mathf.PI / 6f;
			lCircle.Add(new Vector2(640f + 200f * Mathf.Cos(lAngle), 360f + 200f * Mathf.Sin(lAngle)));
		}
		Draw(lCircle.ToArray());
		Assert.True(RunUntil(() => lUnity.IsInUnityForm, 5f));
		Assert.Equal(1.5f, lUnity.DamageMultiplier);
		TapWhenPrompted();
		Assert.True(RunUntil(() => Health(m_Enemy) < 1000f));
		Assert.Equal(985f, Health(m_Enemy));
	}

	/// <summary>
	/// A hit from beyond its range is a miss: ignored, and no harm done.
	/// </summary>
	[Fact]
	public void ReceiveHit_IgnoresAHitFromOutOfRangeAsAMiss()
	{
		NewFight();
		Hit lHit = new Hit { BaseHit = NewHit(80, 1f), HitSourcePosition = m_Enemy.transform.position };
		Assert.Equal(EHitResult.IGNORED, m_Toa.GetComponent<HurtHandler>().ReceiveHit(lHit));
		Assert.Equal(1000f, Health(m_Toa));
	}

	/// <summary>
	/// A fighter dies, is disabled, and the loader finds no next one and reports none: the other
	/// fighter waits without throwing, the enemy's AI (with no tactic, so no attack in flight)
	/// holding and the Toa opening no window, and an FX listener starting on it finds no opponent.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void OpponentGone_TheOtherFighterWaitsWithoutThrowing(bool aToaGone)
	{
		NewFight();
		m_Enemy.GetComponent<AIController>().enabled = true;
		GameObject lGone = aToaGone ? m_Toa : m_Enemy;
		GameObject lLeft = aToaGone ? m_Enemy : m_Toa;
		lGone.GetComponent<HealthHandler>().SetInitialLife_Partially(1000f, 10f);
		lGone.GetComponent<HurtHandler>().ReceiveHit(new Hit { BaseHit = NewHit(80), CanKill = true, HitSourcePosition = lLeft.transform.position });
		lGone.SetActive(false);
		if (aToaGone) Set(m_Loader, "m_CurrentToaId", (ETOA?)ETOA.Lewa); else Set(m_Loader, "m_CurrentEnemyId", 1);
		Raise(aToaGone ? "OnToaChange" : "OnEnemyChange", null, lGone);
		lLeft.AddComponent<FxListener>();
		Assert.Empty(ThrownWithin(1f));
		Assert.False(Window.IsQTEStarted);
	}

	/// <summary>
	/// New tactics replace the old ones wholly: an attack id the old tactics used hits with the new
	/// tactics' hit data.
	/// </summary>
	[Fact]
	public void ChangeTacticsSetup_TheNewAttackDataHits()
	{
		NewFight();
		AIController lAI = m_Enemy.GetComponent<AIController>();
		lAI.ChangeTacticsSetup(new List<TacticSetup> { Tactic(1, Act(AI_Action.Attack, NewAttack(AttackID.Attack_Weak_Ground_100, NewHit(40)))) });
		lAI.ChangeTacticsSetup(new List<TacticSetup> { Tactic(1, Act(AI_Action.Attack, NewAttack(AttackID.Attack_Weak_Ground_100, NewHit(60)))) });
		lAI.enabled = true;
		Assert.True(RunUntil(() => Health(m_Toa) < 1000f));
		Assert.Equal(940f, Health(m_Toa));
	}

	/// <summary>
	/// Fighters destroyed while the loader lives on, after the enemy changed tactics, leave none of
	/// their AI or unity handlers on the loader's events.
	/// </summary>
	[Fact]
	public void DestroyedFighters_LeaveNoHandlerOnTheLoader()
	{
		NewFight();
		m_Enemy.GetComponent<AIController>().ChangeTacticsSetup(new List<TacticSetup>());
		Object.Destroy(m_Enemy);
		Object.Destroy(m_Toa);
		EngineHost.Step();
		List<object> lLeft = new List<object>();
		foreach (FieldInfo lEvent in typeof(BattleLoaderTemp).GetFields(ANY))
		{
			Delegate lHandlers = lEvent.GetValue(m_Loader) as Delegate;
			foreach (Delegate lHandler in lHandlers?.GetInvocationList() ?? new Delegate[0])
			{
				if (lHandler.Target is AIController || lHandler.Target is UnityHandler) lLeft.Add(lEvent.Name + " " + lHandler.Method.Name);
			}
		}
		Assert.Empty(lLeft);
	}

	/// <summary>
	/// A hurt Toa leaves its combo cameras; one whose transition assets are left unassigned is
	/// skipped, as the other camera checks skip it.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Hurt_SkipsAComboCameraWithoutAssets(bool aAerial)
	{
		NewFight();
		if (aAerial) Combo.m_CameraAerialIn = Combo.m_CameraAerialOut = null; else Combo.m_CameraRangedIn = Combo.m_CameraRangedOut = null;
		m_Toa.GetComponent<HurtHandler>().ReceiveHit(new Hit { BaseHit = NewHit(80), HitSourcePosition = m_Enemy.transform.position });
		Assert.Empty(ThrownWithin(0.2f));
		Assert.True(InState(m_Toa, "Hurt"));
	}

	/// <summary>
	/// HUD pieces that start with the Toa already in the fight follow it at once, and only once
	/// when the loader then reports that Toa: the tap rings and the hit word follow its combo, the
	/// unity button's fill its meter, and the enemy's bar, having shown the summon's hit, goes back
	/// to the health before the summon when its cutscene ends and then takes the hit again.
	/// </summary>
	[Fact]
	public void FightHud_FollowsTheToaAlreadyThere()
	{
		NewFight();
		GameObject lHud = m_Screen.gameObject;
		BasicTapFeedback lTaps = Add<BasicTapFeedback>(lHud, "TapFeedback");
		Anim(lTaps.gameObject);
		lTaps.m_TapFeedback = new List<TapFeedback>();
		for (int i = 0; i < 3; i++)
		{
			TapFeedback lRing = Add<TapFeedback>(lTaps.gameObject, "Ring" + i);
			Anim(lRing.gameObject);
			lRing.m_Fill = Add<ImageIgloo>(lRing.gameObject, "Fill");
			lTaps.m_TapFeedback.Add(lRing);
		}
		ComboHitNotifier lWords = Add<ComboHitNotifier>(lHud, "HitWords");
		lWords.m_HitTermsLocalization = new List<string> { "POW", "WHAM", "ZAP", "BAM" };
		lWords.m_HitScale = new List<Vector3> { Vector3.one, Vector3.one, Vector3.one, Vector3.one };
		lWords.m_HitColor = new List<Color> { Color.white, Color.white, Color.white, Color.white };
		lWords.m_ComboHitAnimator = Anim(lWords.gameObject);
		lWords.m_TextField = Add<Text>(lHud, "Word");
		lWords.m_TextPanel = Add<RectTransform>(lHud, "WordPanel");
		GameUnityFormButton lButton = Add<GameUnityFormButton>(lHud, "UnityButton");
		lButton.m_Animator = Anim(lButton.gameObject);
		lButton.m_UnityBackFill = Add<ImageIgloo>(lHud, "BackFill");
		lButton.m_UnityFrontFill = Add<ImageIgloo>(lHud, "FrontFill");
		lButton.m_SummonFill = Add<ImageIgloo>(lHud, "SummonFill");
		HealthDoubleSlider lBar = Add<HealthDoubleSlider>(lHud, "EnemyBar");
		lBar.m_FightSide = FightSide.Right;
		lBar.m_FrontSlider = Add<Slider>(lHud, "Front");
		lBar.m_BackSlider = Add<Slider>(lHud, "Back");
		lBar.m_LerpDelayDamage = 0f;
		EngineHost.Step();

		TapWhenPrompted();
		Assert.True(RunUntil(() => Health(m_Enemy) < 1000f));
		Assert.Equal("POW", lWords.m_TextField.text);
		Assert.True(RunUntil(() => Window.IsQTEStarted));
		EngineHost.Run(0.2f);
		Assert.True(lTaps.m_TapFeedback[1].m_Fill.fillAmount < 1f);
		UnityHandler lUnity = m_Toa.GetComponent<UnityHandler>();
		lUnity.CHEATS_ADD_PERCENT(0.5f);
		EngineHost.Step();
		Assert.Equal(lUnity.m_CurrentPoints / lUnity.m_PointsNeeded, lButton.m_UnityBackFill.fillAmount);
		Cutscene(ECutsceneId.SUMMON_IKIR, (0.1f, "SendCustomAnimEvent", "StartQTE"), (0.5f, "SendCustomAnimEvent", "SummonHit"), (1f, "End", null));
		SummonHandler lSummon = m_Toa.GetComponent<SummonHandler>();
		for (int i = 0; i < 2; i++)
		{
			if (i == 1)
			{
				// The loader's own report of the Toa, as when the first Toa spawns.
				Raise("OnToaChange", m_Toa, null);
			}
			float lBefore = Health(m_Enemy);
			lSummon.StartSummon();
			Assert.True(RunUntil(() => !lSummon.IsInSummon, 5f));
			Assert.Equal(lBefore, lBar.m_BackSlider.value);
			EngineHost.Run(1f);
			Assert.Equal(Health(m_Enemy), lBar.m_BackSlider.value);
		}
		Combo.OnHit(Combo.AttackDataList[0]);
		Combo.OnHit(Combo.AttackDataList[1]);
		Assert.Equal("WHAM", lWords.m_TextField.text);
	}

	#region QTE results, starts and gauges

	/// <summary>
	/// A fight where the Toa's lead prompt is ended and opens no more, so a case's own prompt runs
	/// alone.
	/// </summary>
	private void NewQuietFight()
	{
		NewFight();
		Combo.enabled = false;
		Window.EndQTE();
	}

	/// <summary>
	/// A choice or tap prompt that has given its result reports nothing more when the level ends it.
	/// </summary>
	[Theory]
	[InlineData(QTE_Type.ChoiceSwipe)]
	[InlineData(QTE_Type.SimpleTap)]
	public void QTEEnd_AfterTheResultReportsNothingMore(QTE_Type aType)
	{
		NewQuietFight();
		IQTE lQTE = aType == QTE_Type.ChoiceSwipe ? m_Screen.ChoiceSwipe : m_Screen.SimpleTap;
		List<BaseQTEEventArgs> lResults = new List<BaseQTEEventArgs>();
		lQTE.QTECompleted += lResults.Add;
		Window.StartQTE(new BaseQTEParams { QTEType = aType, Amount = 1, SwipeOptions = new List<SwipeDirection> { SwipeDirection.Up } }, 3f, 1f);
		EngineHost.Swipe(640f, 300f, 640f, 600f);
		Assert.True(RunUntil(() => lResults.Count > 0));
		lQTE.End();
		Assert.Single(lResults);
		Assert.True(lResults[0].IsSuccess);
	}

	/// <summary>
	/// The QTE screen starting the same prompt twice forwards its one result once.
	/// </summary>
	[Fact]
	public void QTEScreen_APromptStartedAgainForwardsItsResultOnce()
	{
		NewQuietFight();
		int lForwarded = 0;
		System.Action<BaseQTEEventArgs> lCount = r => lForwarded++;
		QTEScreen.QTECompleted += lCount;
		try
		{
			m_Screen.BeginQTE(new BaseQTEParams { QTEType = QTE_Type.SimpleTap, Amount = 1 });
			m_Screen.BeginQTE(new BaseQTEParams { QTEType = QTE_Type.SimpleTap, Amount = 1 });
			EngineHost.Tap(100f, 100f);
			EngineHost.Run(0.5f);
		}
		finally
		{
			QTEScreen.QTECompleted -= lCount;
		}
		Assert.Equal(1, lForwarded);
	}

	/// <summary>
	/// A listener may start the next prompt from the result of the last: its own result comes back.
	/// </summary>
	[Fact]
	public void QTEResult_ThePromptAListenerStartsReportsItsOwnResult()
	{
		NewQuietFight();
		List<BaseQTEEventArgs> lResults = new List<BaseQTEEventArgs>();
		Window.QTECompleted += r =>
		{
			lResults.Add(r);
			if (lResults.Count == 1) Window.StartQTE(new BaseQTEParams { QTEType = QTE_Type.TimedTap, Delay = 0.2f, Duration = 2f }, 3f, 1f);
		};
		Window.StartQTE(new BaseQTEParams { QTEType = QTE_Type.SimpleTap, Amount = 1 }, 3f, 1f);
		EngineHost.Tap(100f, 100f);
		Assert.True(RunUntil(() => lResults.Count == 1));
		EngineHost.Run(0.3f);
		Assert.True(Prompt(QTE_Type.TimedTap));
		EngineHost.Tap(100f, 100f);
		Assert.True(RunUntil(() => lResults.Count == 2, 4f));
		Assert.True(lResults[1].IsSuccess);
	}

	/// <summary>
	/// With no QTE screen a prompt cannot show; ending it, or starting another, leaves none running.
	/// </summary>
	[Fact]
	public void QTEWindow_WithoutAScreenAnEndedPromptIsNoLongerRunning()
	{
		NewQuietFight();
		Object.Destroy(m_Screen.gameObject);
		EngineHost.Step();
		BaseQTEParams lParams = new BaseQTEParams { QTEType = QTE_Type.SimpleTap, Amount = 1 };
		Window.StartQTE(lParams, 1f, 1f);
		Window.StartQTE(lParams, 1f, 1f);
		Window.EndQTE();
		Assert.False(Window.IsQTEStarted);
	}

	/// <summary>
	/// A timed tap that was aborted takes no more taps.
	/// </summary>
	[Fact]
	public void TimedTap_AbortedTakesNoTap()
	{
		NewQuietFight();
		TimedTapQTE lTimed = m_Screen.TimedTap;
		lTimed.Begin(new BaseQTEParams { QTEType = QTE_Type.TimedTap, Delay = 0.2f, Duration = 2f });
		lTimed.Abort();
		List<BaseQTEEventArgs> lResults = new List<BaseQTEEventArgs>();
		lTimed.QTECompleted += lResults.Add;
		EngineHost.Tap(100f, 100f);
		EngineHost.Run(0.5f);
		Assert.Empty(lResults);
	}

	/// <summary>
	/// Once the tug of war is decided its gauge goes back to even.
	/// </summary>
	[Fact]
	public void TugOfWar_TheGaugeShowsEvenOnceDecided()
	{
		NewQuietFight();
		BaseQTEEventArgs lResult = null;
		Window.QTECompleted += r => lResult = r;
		Window.StartQTE(new BaseQTEParams { QTEType = QTE_Type.TugOfWar, EnemyForceCurve = Line(1f, 1f, 2f), PlayerForcePerTap = 2f, ForceToReach = 5f }, 0f, 1f);
		for (int i = 0; i < 3; i++)
		{
			EngineHost.Tap(100f, 100f);
		}
		Assert.True(RunUntil(() => lResult != null));
		Assert.True(lResult.IsSuccess);
		Assert.Equal(0.25f, m_Screen.TugOfWar.m_Gauge.fillAmount);
	}

	/// <summary>
	/// A tap prompt's feedback plays to its end before the prompt hides.
	/// </summary>
	[Fact]
	public void SimpleTap_TheFeedbackPlaysBeforeThePromptHides()
	{
		NewFight();
		RuntimeAnimatorController.State lGood = St("Good", "Good", 0.3f);
		lGood.events.Add(new RuntimeAnimatorController.StateEvent { time = 1f, function = "OnQTEOutEnded" });
		Animator lPrompt = Anim(m_Screen.SimpleTap.TapController_CD.gameObject, St("In", ""), lGood,
			new RuntimeAnimatorController.State { name = "Any State", transitions = new List<RuntimeAnimatorController.Transition> { To("Good", "OutGoodTap") } });
		TapWhenPrompted();
		Assert.True(RunUntil(() => lPrompt.gameObject.activeSelf && lPrompt.GetCurrentAnimatorStateInfo(0).IsTag("Good"), 1f));
		Assert.True(RunUntil(() => !lPrompt.gameObject.activeSelf, 1f));
	}

	/// <summary>
	/// An enemy's crystals are spilled only as far as the scene has crystals and effects for them.
	/// </summary>
	[Fact]
	public void EnemyDeath_SpillsNoMoreCrystalsThanTheSceneHasEffectsFor()
	{
		NewFight();
		m_Loader.m_CrystalFXGOList.RemoveAt(2);
		m_Enemy.GetComponent<HealthHandler>().SetInitialLife_Partially(1000f, 10f);
		m_Enemy.GetComponent<HurtHandler>().ReceiveHit(new Hit { BaseHit = NewHit(80), CanKill = true, HitSourcePosition = m_Toa.transform.position });
		Assert.Equal(new List<bool> { true, true, false }, m_Loader.m_CrystalGOList.ConvertAll(c => c.activeSelf));
	}

	#endregion
}
