/*
 * Builds the arena scene fight tests play in, in code, and gives the tests helpers to drive it.
 * Each instance gets its own temporary data folder, deleted in Dispose, with Forget run at both
 * ends. The static helpers make the parts: animator graphs from St, To, Anim and FighterStates,
 * hit and attack assets, the skill tree and the QTE HUD. NewFight joins them with the camera, the
 * managers, the disabled battle loader and both fighters, then runs the first frames. A test sets
 * m_DefenseBought before NewFight, and afterwards drives time with RunUntil and input with Draw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.RuntimeAnimatorController;
using static TestSetup;

/// <summary>
/// What the arena scene would hold, joined as BattleLoaderTemp joins it: a Toa and an enemy (ids set
/// the way LoadBattle and SetupFight leave them), the main camera, and the QTE screen of the HUD.
/// </summary>
public abstract class FightTest : IDisposable
{
	protected GameObject m_Toa;
	protected GameObject m_Enemy;
	protected QTEScreen m_Screen;
	protected BattleLoaderTemp m_Loader;
	protected SkillManager m_Skills;
	/// <summary>
	/// Crystals counted as spent on the DEFENSE upgrade; NewFight reads it once, so a test must set
	/// it before calling NewFight.
	/// </summary>
	protected int m_DefenseBought;
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own folder, created before
	/// the constructor body runs.
	/// </summary>
	private readonly string m_Data = Directory.CreateTempSubdirectory("fight").FullName;

	protected FightTest()
	{
		Forget();
		EngineHost.DataPath = m_Data;
	}

	public void Dispose()
	{
		Forget();
		// Recursive delete: everything the test wrote under its folder goes with it.
		Directory.Delete(m_Data, true);
	}

	/// <summary>
	/// Makes a named object under aParent when one is given, keeping its local coordinates. An
	/// object made inactive lets the caller fill the component's fields before its Awake and
	/// OnEnable run on activation, as NewFight does with the camera factory. A component the object
	/// already has is returned rather than a second one being added, so Add&lt;Transform&gt; gives
	/// the object's own transform; plain children such as Anchor and CrystalFX are made this way.
	/// </summary>
	protected static T Add<T>(GameObject aParent, string aName, bool aActive = true) where T : Component
	{
		GameObject lObject = new GameObject(aName);
		if (aParent != null) lObject.transform.SetParent(aParent.transform, false);
		lObject.SetActive(aActive);
		return lObject.GetComponent<T>() ?? lObject.AddComponent<T>();
	}

	/// <summary>
	/// Each state gets its own StateNotifier behaviour, and the transitions are copied into a new
	/// list, so FighterStates can add more later.
	/// </summary>
	protected static State St(string aName, string aTag, float aLength = 1f, params Transition[] aTransitions)
	{
		return new State { name = aName, tag = aTag, length = aLength, transitions = new List<Transition>(aTransitions),
			behaviours = new List<StateMachineBehaviour> { ScriptableObject.CreateInstance<StateNotifier>() } };
	}

	/// <summary>
	/// With no parameter the transition has no condition and is taken on exit time alone, as
	/// To("Ready", aExitTime: 1f) is; otherwise it gets one condition on that parameter, and the
	/// default mode If tests a bool or trigger.
	/// </summary>
	protected static Transition To(string aState, string aParameter = null, ConditionMode aMode = ConditionMode.If, float aThreshold = 0f, float aExitTime = 0f)
	{
		Transition lTransition = new Transition { to = aState, exitTime = aExitTime };
		if (aParameter != null) lTransition.conditions.Add(new Condition { parameter = aParameter, mode = aMode, threshold = aThreshold });
		return lTransition;
	}

	protected static Animator Anim(GameObject aObject, params State[] aStates)
	{
		Animator lAnimator = aObject.GetComponent<Animator>() ?? aObject.AddComponent<Animator>();
		if (aStates.Length > 0) lAnimator.runtimeAnimatorController = new RuntimeAnimatorController { states = new List<State>(aStates) };
		return lAnimator;
	}

	protected static bool InState(GameObject aFighter, string aTag)
	{
		// Layer 0 is the only layer these graphs have. The test asks by tag, not by state name, so
		// every Attack{id} state answers to "Attack".
		return aFighter.GetComponent<Animator>().RunningStateIsTag(0, aTag);
	}

	protected static HitData NewHit(int aDamage, float aRange = 5f, bool aDodgeable = false)
	{
		HitData lHit = ScriptableObject.CreateInstance<HitData>();
		lHit.Damage = aDamage;
		lHit.HitRange = aRange;
		lHit.IsDodgeable = aDodgeable;
		lHit.id_Hurt = HurtID.Hurt_Generic_Tiny_100;
		return lHit;
	}

	protected static AttackData NewAttack(AttackID aId, HitData aHit, QTE_Type aQTE = QTE_Type.SimpleTap, SwipeDirection aDirection = SwipeDirection.Up)
	{
		AttackData lAttack = ScriptableObject.CreateInstance<AttackData>();
		lAttack.id_Attack = aId;
		lAttack.Hits.Add(aHit);
		lAttack.QTE_ForThisAttack = aQTE;
		lAttack.QTE_Params.QTEType = aQTE;
		lAttack.QTE_Params.Amount = 1;
		lAttack.QTE_Params.Direction = aDirection;
		lAttack.QTE_Params.Delay = 0.2f;
		lAttack.QTE_Params.Duration = 0.6f;
		lAttack.WindowDuration = 1f;
		lAttack.WindowTimeScale = 0.5f;
		return lAttack;
	}

	/// <summary>
	/// A fighter's graph: Idle, then Ready; "ID_Attack" = id plays that attack (events Hit(id),
	/// WindowStart, ChainAttack) and comes back to Ready, or chains into the next id; ID_Hurt 1001
	/// leads to Dodge, 1100 to the second breath's Loss_Idle (left on Loss_Out), 901 to HurtSummon
	/// (left on ReleaseTrap), any other to Hurt, as IsDodgeFail does; IsBlocking and
	/// IsTugOfWarActive hold Block and TugOfWar.
	/// </summary>
	protected static State[] FighterStates(params int[] aAttacks)
	{
		// The Equals cases come before Greater 0, which also matches 1001, 1100 and 901. Where the
		// first matching transition is taken, ID_Hurt 1001 leads to Dodge, and any other positive
		// id, such as 500, leads to Hurt.
		State lReady = St("Ready", "Ready", 1f, To("Dodge", "ID_Hurt", ConditionMode.Equals, 1001), To("LossIdle", "ID_Hurt", ConditionMode.Equals, 1100),
			To("HurtSummon", "ID_Hurt", ConditionMode.Equals, 901), To("Hurt", "ID_Hurt", ConditionMode.Greater));
		// Idle has an empty tag and a length of 0.1, the shortest here, and leaves for Ready on
		// exit time alone.
		List<State> lStates = new List<State> { St("Idle", "", 0.1f, To("Ready", aExitTime: 1f)), lReady,
			St("Hurt", "Hurt", 0.3f, To("Ready", aExitTime: 1f)), St("Dodge", "Dodge", 0.3f, To("Ready", aExitTime: 1f)),
			St("HurtSummon", "HurtSummon", 1f, To("Ready", "ReleaseTrap")),
			St("LossIdle", "Loss_Idle", 1f, To("LossOut", "Loss_Out")), St("LossOut", "Loss_Out", 0.3f, To("Ready", aExitTime: 1f)),
			St("Block", "Block", 1f, To("Ready", "IsBlocking", ConditionMode.IfNot)),
			St("TugOfWar", "TugOfWar", 1f, To("Ready", "IsTugOfWarActive", ConditionMode.IfNot)),
			new State { name = "Any State", transitions = new List<Transition> {
				To("Block", "IsBlocking"), To("TugOfWar", "IsTugOfWarActive"), To("Hurt", "IsDodgeFail") } } };
		// Each id gets its own Attack{id} state, reached from Ready and from every other attack
		// state when ID_Attack equals the id. For FighterStates(100, 101), Attack100 gets a
		// transition to Attack101 and, last, one to Ready on exit time, and Attack101 gets the
		// mirror image.
		foreach (int lId in aAttacks)
		{
			lReady.transitions.Add(To("Attack" + lId, "ID_Attack", ConditionMode.Equals, lId));
			State lAttack = St("Attack" + lId, "Attack", 0.6f);
			foreach (int lNext in aAttacks)
			{
				if (lNext != lId) lAttack.transitions.Add(To("Attack" + lNext, "ID_Attack", ConditionMode.Equals, lNext));
			}
			// Added after the chain transitions, so under first-match order a pending chain is
			// checked before the return to Ready.
			lAttack.transitions.Add(To("Ready", aExitTime: 1f));
			lAttack.events.Add(new StateEvent { time = 0.3f, function = "Hit", parameter = lId.ToString() });
			lAttack.events.Add(new StateEvent { time = 0.4f, function = "WindowStart" });
			lAttack.events.Add(new StateEvent { time = 0.95f, function = "ChainAttack" });
			lStates.Add(lAttack);
		}
		return lStates.ToArray();
	}

	protected static AnimationCurve Line(float aFrom, float aTo, float aLength)
	{
		// Goes from aFrom at time 0 to aTo at aLength; Line(0, 1, 4) gives the summon swipe
		// difficulty from 0 to 1 over a curve time of 4.
		return new AnimationCurve(new Keyframe(0f, aFrom), new Keyframe(aLength, aTo));
	}

	private static CameraControllerTransitionSO CameraCut(string aController = "CombatCamera")
	{
		CameraControllerTransitionSO lCut = ScriptableObject.CreateInstance<CameraControllerTransitionSO>();
		// A CUT blend to the named controller; where it is used, one asset serves as both the in
		// camera and the out camera.
		lCut.m_Transition = new CameraControllerTransition { m_ControllerName = aController, m_BlendType = EBlendType.CUT };
		return lCut;
	}

	/// <summary>
	/// Attack costs 10 a level for COMBO_MOVE_1..4, defense 10 for RETRIBUTION_MOVE_1, 2 and
	/// SECOND_BREATH_1, spirit 10 for SUMMONING_1. Nothing is bought yet.
	/// </summary>
	protected SkillManager NewSkills()
	{
		UpgradeStatsValues lStats = ScriptableObject.CreateInstance<UpgradeStatsValues>();
		lStats.m_AttackCosts = new List<int> { 10, 10, 10, 10 };
		lStats.m_DefendCosts = new List<int> { 10, 10, 10 };
		lStats.m_SpiritAnimalCosts = new List<int> { 10 };
		lStats.m_AttackSkills = new List<ESkill> { ESkill.COMBO_MOVE_1, ESkill.COMBO_MOVE_2, ESkill.COMBO_MOVE_3, ESkill.COMBO_MOVE_4 };
		lStats.m_AttackSkillTypes = new List<ESkillType> { ESkillType.COMBO_MOVE, ESkillType.COMBO_MOVE, ESkillType.COMBO_MOVE, ESkillType.COMBO_MOVE };
		lStats.m_DefendSkills = new List<ESkill> { ESkill.RETRIBUTION_MOVE_1, ESkill.RETRIBUTION_MOVE_2, ESkill.SECOND_BREATH_1 };
		lStats.m_DefendSkillTypes = new List<ESkillType> { ESkillType.RETRIBUTION_MOVE, ESkillType.RETRIBUTION_MOVE, ESkillType.SECOND_BREATH };
		lStats.m_SpiritAnimalSkills = new List<ESkill> { ESkill.SUMMONING_1 };
		lStats.m_SpiritAnimalSkillTypes = new List<ESkillType> { ESkillType.SUMMONING };
		// The object is active, so its Awake runs before the stats are assigned; they are in place
		// by its Start on a later frame step.
		SkillManager lSkills = Add<SkillManager>(null, "Skills");
		lSkills.m_UpgradeStatsValues = lStats;
		return lSkills;
	}

	private static Animator QTEAnim(GameObject aParent, string aName, params State[] aStates)
	{
		// The prompt object is made inactive and carries a QTEAnimEventDispatcher beside its
		// animator, so everything under it, such as the detectors from Taps, stays inactive in the
		// hierarchy until the prompt is turned on.
		QTEAnimEventDispatcher lDispatcher = Add<QTEAnimEventDispatcher>(aParent, aName, false);
		return Anim(lDispatcher.gameObject, aStates);
	}

	/// <summary>
	/// A tap detector fed by the full-screen tracker, under the prompt object it belongs to.
	/// </summary>
	private static TapDetector Taps(Component aPrompt)
	{
		TapDetector lTaps = Add<TapDetector>(aPrompt.gameObject, "Taps");
		lTaps.gameObject.AddComponent<UIFullscreenInputTracker>();
		return lTaps;
	}

	private static T Swipes<T>(GameObject aParent, RectTransform aArea) where T : SwipeDetector
	{
		T lDetector = Add<T>(aParent, typeof(T).Name);
		// All swipe detectors share the HUD root's rect as their capture area and get a
		// maxSwipeTime of 1.
		lDetector.CaptureArea = aArea;
		lDetector.maxSwipeTime = 1f;
		return lDetector;
	}

	/// <summary>
	/// The HUD's QTE screen with its nine prompts; a full-screen canvas is their capture area. The
	/// freeing-spirit prompt goes to "Good" on OutGoodTap and "Bad" on OutBad.
	/// </summary>
	private QTEScreen NewQTEScreen()
	{
		Canvas lCanvas = Add<Canvas>(null, "HUD");
		GameObject lRoot = lCanvas.gameObject;
		// The HUD root gets a RectTransform next to its Canvas; that one rect is the capture area
		// of every swipe prompt, of the spider prompt and of the unity boost.
		RectTransform lArea = lRoot.AddComponent<RectTransform>();
		QTEScreen lScreen = lRoot.AddComponent<QTEScreen>();
		lScreen.DebugField = Add<Text>(lRoot, "Debug");
		State[] lFeedback = { St("In", ""), St("Good", "Good"), St("Bad", "Bad"),
			new State { name = "Any State", transitions = new List<Transition> { To("Good", "OutGoodTap"), To("Bad", "OutBad") } } };

		SimpleSwipeQTE lSwipe = lScreen.SimpleSwipe = Swipes<SimpleSwipeQTE>(lRoot, lArea);
		lSwipe.SwipeRight = QTEAnim(lRoot, "Right"); lSwipe.SwipeLeft = QTEAnim(lRoot, "Left");
		lSwipe.SwipeUp = QTEAnim(lRoot, "Up"); lSwipe.SwipeDown = QTEAnim(lRoot, "Down");

		SimpleTapQTE lTap = lScreen.SimpleTap = Add<SimpleTapQTE>(lRoot, "SimpleTap");
		lTap.TapController_CD = QTEAnim(lRoot, "TapCD"); lTap.TapController_NoCD = QTEAnim(lRoot, "TapNoCD");
		lTap.TapDetector_CD = Taps(lTap.TapController_CD); lTap.TapDetector_NoCD = Taps(lTap.TapController_NoCD);

		ChoiceSwipeQTE lChoice = lScreen.ChoiceSwipe = Swipes<ChoiceSwipeQTE>(lRoot, lArea);
		lChoice.ChoiceSwipe = QTEAnim(lRoot, "Choice");
		lChoice.Up = new GameObject("Up"); lChoice.Down = new GameObject("Down");
		lChoice.Left = new GameObject("Left"); lChoice.Right = new GameObject("Right");

		TimedTapQTE lTimed = lScreen.TimedTap = Add<TimedTapQTE>(lRoot, "TimedTap");
		lTimed.TimedTapController = QTEAnim(lRoot, "Timed");
		lTimed.TapDetector = Taps(lTimed.TimedTapController);

		TugOfWarQTE lTug = lScreen.TugOfWar = Add<TugOfWarQTE>(lRoot, "TugOfWar");
		lTug.m_TapController = QTEAnim(lRoot, "Tug");
		lTug.m_TapDetector = Taps(lTug.m_TapController);
		lTug.m_Gauge = Add<ImageIgloo>(lRoot, "Gauge");

		FreeingSpiritQTE lSpirit = lScreen.FreeingSpirit = Add<FreeingSpiritQTE>(lRoot, "Spirit");
		lSpirit.m_TapController = QTEAnim(lRoot, "SpiritTap", lFeedback);
		lSpirit.m_TapDetector = Taps(lSpirit.m_TapController);
		lSpirit.m_Gauge = Add<ImageIgloo>(lRoot, "SpiritGauge");

		FreeingSpiderQTE lSpider = lScreen.FreeingSpiders = Add<FreeingSpiderQTE>(lRoot, "Spider");
		lSpider.m_Animator = QTEAnim(lRoot, "SpiderPrompt");
		lSpider.m_Parent = lSpider.m_CaptureArea = lArea;
		lSpider.m_Sphere = Add<RectTransform>(lRoot, "Sphere");
		lSpider.m_LeftArrow = Add<ImageIgloo>(lRoot, "LeftArrow"); lSpider.m_RightArrow = Add<ImageIgloo>(lRoot, "RightArrow");

		SummonBoostQTE lSummon = lScreen.SummonBoost = Swipes<SummonBoostQTE>(lRoot, lArea);
		lSummon.m_SwipeAnimator = QTEAnim(lRoot, "SummonSwipe");
		lSummon.m_BoostMeter = Add<SliderIgloo>(lRoot, "Meter");
		lSummon.m_SwipeDifficultyCurve = Line(0f, 1f, 4f);

		UnityBoostQTE lUnity = lScreen.UnityBoost = Add<UnityBoostQTE>(lRoot, "UnityBoost");
		lUnity.CaptureArea = lArea;
		lUnity.m_SpinAnimator = QTEAnim(lRoot, "Spin");
		// The HUD's camera, tagged "UI": orthographic over the screen, so a screen point is the same
		// point on the canvas.
		lUnity.m_UICamera = lSpider.m_Camera = Add<Camera>(lRoot, "UICamera");
		lUnity.m_UICamera.tag = "UI";
		// Centred at (640, 360) with orthographic size 360, which is half the view height, the
		// camera sees 720 units from y 0 to 720. On a 1280 by 720 screen, pixel (0, 0) falls on
		// world (0, 0) and pixel (1280, 720) falls on (1280, 720).
		lUnity.m_UICamera.transform.position = new Vector3(640f, 360f, -10f);
		Set(lUnity.m_UICamera, "m_Orthographic", true);
		Set(lUnity.m_UICamera, "m_OrthographicSize", 360f);
		lUnity.m_ArrowPicture = Add<RectTransform>(lRoot, "Arrow");
		lUnity.m_IntroPulsePicture = Add<RectTransform>(lRoot, "Pulse");
		lUnity.m_ProgressCirclePicture = Add<ImageIgloo>(lRoot, "Progress");
		// The attack and defense bonus curves are the same object, so changing one changes both.
		lUnity.m_TurnAttackBonusCurve = lUnity.m_TurnDefenseBonusCurve = Line(0f, 1f, 1f);
		lUnity.m_MaxCircleCount = 2;
		lUnity.m_MaxAttackBonus = 0.5f;
		lUnity.m_MaxDefenseBonus = 0.25f;
		return lScreen;
	}

	private static GameObject NewFighter(string aName, bool aIsPlayer, Vector3 aPosition, float aHealth)
	{
		GameObject lFighter = new GameObject(aName);
		lFighter.transform.position = aPosition;
		// The player looks along +z and the enemy along -z, so with Toa at z 0 and the enemy at z
		// 3 they face each other.
		lFighter.transform.rotation = Quaternion.LookRotation(aIsPlayer ? Vector3.forward : Vector3.back);
		// These six ids match the AttackData NewFight gives the Toa: the weak chain 100 to 102,
		// the power attacks 200 and 201, and the dodge counter 900.
		Anim(lFighter, FighterStates(100, 101, 102, 200, 201, 900));
		Character lCharacter = lFighter.AddComponent<Character>();
		lCharacter.IsPlayer = aIsPlayer;
		// Add<Transform> yields the new child's own transform; the anchor sits one unit above the
		// fighter's origin.
		lCharacter.m_AnchorPosition = Add<Transform>(lFighter, "Anchor").transform;
		lCharacter.m_AnchorPosition.localPosition = Vector3.up;
		lCharacter.m_MotionCurveHandler = lFighter.AddComponent<MotionCurvesHandler>();
		lCharacter.m_MotionCurveHandler.PositionAnchor = lCharacter.m_AnchorPosition;
		lFighter.AddComponent<CharacterAnimator>();
		lCharacter.m_HurtHandler = lFighter.AddComponent<HurtHandler>();
		lFighter.AddComponent<HealthHandler>().SetInitialLife_Partially(aHealth, aHealth);
		BlockHandler lBlock = lFighter.AddComponent<BlockHandler>();
		lBlock.m_IsPlayer = aIsPlayer;
		lBlock.m_BlockFX = new GameObject("BlockFX");
		lCharacter.m_CounterHandler = lFighter.AddComponent<CounterHandler>();
		lCharacter.m_CounterHandler.m_IsPlayer = aIsPlayer;
		lFighter.AddComponent<QTEWindowHandler>();
		lFighter.AddComponent<CombatPositionHandler>();
		return lFighter;
	}

	/// <summary>
	/// Toa at z 0 facing the enemy at z 3; each has 1000 health. Fighting is allowed, as after the
	/// fight presentation. The enemy's AI runs only with the given tactics; the defense upgrade has
	/// m_DefenseBought crystals spent before the fighters start.
	/// </summary>
	protected void NewFight(params TacticSetup[] aTactics)
	{
		GameObject lCamera = new GameObject("Main Camera");
		lCamera.tag = "MainCamera";
		lCamera.AddComponent<Camera>();
		lCamera.AddComponent<CameraBlender>();
		lCamera.AddComponent<FOVManager>();
		lCamera.AddComponent<FixedHorizontalFOV>();
		lCamera.AddComponent<Shaker>();
		// Made inactive so its prefab list is set before the factory's Awake and OnEnable run; the
		// CombatCamera controller is an inactive root object, which the factory lists as its
		// prefab.
		CameraControllerFactory lFactory = Add<CameraControllerFactory>(null, "CameraFactory", false);
		lFactory.m_CameraControllerPrefabs = new List<AbstractCameraController> { Add<CameraController>(null, "CombatCamera", false) };
		lFactory.gameObject.SetActive(true);
		TugOfWarHandler lTug = Add<TugOfWarHandler>(null, "TugOfWarHandler");
		lTug.m_CameraIn = lTug.m_CameraOut = CameraCut();
		lTug.m_TugOfWarShakeStart = lTug.m_TugOfWarShakeEnd = ScriptableObject.CreateInstance<ShakeDataSO>();
		lTug.m_TugOfWarShakeStart.m_Data = new ShakeData();
		lTug.m_CameraGizmo = new GameObject("Gizmo");
		ProgressionManager lProgression = Add<ProgressionManager>(null, "Progression");
		lProgression.m_ProgressionStatsValues = ScriptableObject.CreateInstance<ProgressionStatsValues>();
		lProgression.m_ProgressionStatsValues.m_BattlefieldFights = new List<ProgressionStatsValues.BattlefieldWithFights> { new ProgressionStatsValues.BattlefieldWithFights() };
		lProgression.SetFightToa(new List<ETOA> { ETOA.Tahu });
		lCamera.GetComponent<CameraBlender>().AddCameraTransition("CombatCamera", EBlendType.CUT);
		m_Skills = NewSkills();
		// One frame runs here, so the objects made so far get their Start before the spent
		// crystals are set just below.
		EngineHost.Step();
		// What the fighters read from the skills when they start.
		m_Skills.SetSpentCrystalForUpgrade(EUpgrade.DEFENSE, m_DefenseBought);

		m_Loader = Add<BattleLoaderTemp>(null, "BattleLoader");
		// Disabled, so Unity calls neither its Start nor its Update; the private fields LoadBattle
		// and SetupFight would fill are set by hand further down.
		m_Loader.enabled = false;
		// Made after the loader, so it is still there when the loader's OnDestroy unloads the pools.
		PoolPreloader lPools = Add<PoolPreloader>(null, "PoolManager", false);
		lPools.Pools = new List<PoolPreloader.PoolToLoad>();
		lPools.gameObject.AddComponent<PoolManager>();
		lPools.gameObject.SetActive(true);
		m_Loader.m_PlayerStartPos = new GameObject("PlayerStart").transform;
		m_Loader.m_EnemyStartPos = new GameObject("EnemyStart").transform;
		m_Loader.m_CutsceneManager = Add<CutsceneManager>(null, "Cutscenes");
		m_Loader.m_RewardPhysicsConfig = new RewardPhysicsConfig();
		m_Screen = NewQTEScreen();
		Set(m_Loader, "GameHUD", m_Screen.gameObject);
		FightHud_ProgressionLogic lHeads = m_Screen.gameObject.AddComponent<FightHud_ProgressionLogic>();
		lHeads.enabled = false;
		lHeads.m_Animator = lHeads.gameObject.AddComponent<Animator>();
		lHeads.m_HealthWarningFX = new GameObject("HealthWarning");
		lHeads.m_GameUnityWarningFX = new GameObject("UnityWarning");
		lHeads.m_EnemyHeads = new List<FightHud_ProgressionLogic.EnemyHead> { new FightHud_ProgressionLogic.EnemyHead { m_Current = new GameObject("Current"), m_Dead = new GameObject("Dead") } };
		m_Loader.m_HUDHeads = lHeads;

		m_Toa = NewFighter("Tahu", true, Vector3.zero, 1000f);
		ComboHandler lCombo = m_Toa.AddComponent<ComboHandler>();
		// The weak combo is a chain: 100 leads to 101 (a TimedTap prompt), 101 to 102, and 102
		// branches to the power attacks 200 (swipe up) and 201 (swipe right). The weak hits of 10,
		// 20 and 30 are dodgeable and sum to 60 over the chain; the power hits of 50 are not.
		AttackData lWeak2 = NewAttack(AttackID.Attack_Weak_Ground_102, NewHit(30, 5f, true));
		AttackData lWeak1 = NewAttack(AttackID.Attack_Weak_Ground_101, NewHit(20, 5f, true), QTE_Type.TimedTap);
		AttackData lWeak0 = NewAttack(AttackID.Attack_Weak_Ground_100, NewHit(10, 5f, true));
		AttackData lUp = NewAttack(AttackID.Attack_Power_Ground_200, NewHit(50), QTE_Type.SimpleSwipe, SwipeDirection.Up);
		AttackData lRight = NewAttack((AttackID)201, NewHit(50), QTE_Type.SimpleSwipe, SwipeDirection.Right);
		lWeak0.NextAttackOptions.Add(lWeak1);
		lWeak1.NextAttackOptions.Add(lWeak2);
		lWeak2.NextAttackOptions.AddRange(new[] { lUp, lRight });
		// The dodge attack 900 is also the counter: the counter data names the same id, whose
		// Attack900 state FighterStates made.
		AttackData lDodge = NewAttack(AttackID.Attack_Dodge_900, NewHit(40));
		lCombo.AttackDataList = new List<AttackData> { lWeak0, lWeak1, lWeak2, lUp, lRight, lDodge };
		CounterHandler lCounter = m_Toa.GetComponent<CounterHandler>();
		lCounter.m_CounterData = ScriptableObject.CreateInstance<ActionCounterData>();
		lCounter.m_CounterData.CounterAttackId = AttackID.Attack_Dodge_900;
		// The Toa's ComboHandler and, below, the enemy's AIController each get their own
		// 100-damage TugOfWarWinHit.
		lCombo.TugOfWarWinHit = NewHit(100);
		lCombo.m_CameraAerialIn = lCombo.m_CameraAerialOut = CameraCut("AerialCamera");
		lCombo.m_CameraRangedIn = lCombo.m_CameraRangedOut = CameraCut("RangedCamera");
		SummonHandler lSummon = m_Toa.AddComponent<SummonHandler>();
		m_Toa.GetComponent<Character>().m_SummonHandler = lSummon;
		UnityHandler lUnity = m_Toa.AddComponent<UnityHandler>();
		lUnity.m_SkinnedMeshRenderers = new List<SkinnedMeshRenderer>();
		lUnity.m_SpiritAnimalParts = new List<Renderer>();
		lUnity.m_PointsNeeded = 100f;
		lUnity.m_UnityParticle = new GameObject("UnityParticle");
		lUnity.m_UnityMomentCutsceneName = ECutsceneId.UNITY_TAHU;
		lSummon.m_SummonCutsceneName = ECutsceneId.SUMMON_IKIR;
		lSummon.m_SummonHitData = NewHit(100);
		lSummon.m_MaxDamageMultiplierOnQTESuccess = 2f;
		m_Toa.GetComponent<Character>().m_UnityHandler = lUnity;
		m_Toa.AddComponent<SecondBreathHandler>();
		m_Toa.AddComponent<RewardReceiverMagnet>().m_Target = m_Toa;

		m_Enemy = NewFighter("Enemy", false, new Vector3(0f, 0f, 3f), 1000f);
		m_Enemy.GetComponent<BlockHandler>().m_BlockFX = new GameObject("BlockFX");
		m_Enemy.AddComponent<ComboBreakerHandler>();
		m_Enemy.AddComponent<EnemySummonHandler>();
		m_Enemy.AddComponent<RewardHandler>();
		AIController lAI = m_Enemy.AddComponent<AIController>();
		lAI.m_Tactics = new List<TacticSetup>(aTactics);
		lAI.TugOfWarWinHit = NewHit(100);
		// The AI component is always added and ManualStart is always called below, but with no
		// tactics the component stays disabled.
		lAI.enabled = aTactics.Length > 0;

		Set(m_Loader, "m_GameObjectPerToa", new Dictionary<ETOA, GameObject> { { ETOA.Tahu, m_Toa } });
		Set(m_Loader, "m_CurrentToaId", (ETOA?)ETOA.Tahu);
		// Five enemy slots with only the first filled, beside one RData and one stats entry: a
		// fight against a single enemy.
		Set(m_Loader, "m_EnemiesGO", new[] { m_Enemy, null, null, null, null });
		Set(m_Loader, "m_Enemies", new List<RData> { null });
		// The crystal reward of 3 matches the three crystals and three crystal effects the loop
		// below makes, each an inactive root object.
		Set(m_Loader, "m_EnemyStats", new List<EnemyStats.EnemyStatsForDifficulty> { new EnemyStats.EnemyStatsForDifficulty { m_CrystalReward = 3 } });
		m_Loader.m_CrystalGOList = new List<GameObject>();
		m_Loader.m_CrystalFXGOList = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			m_Loader.m_CrystalGOList.Add(Add<RewardPhysics>(null, "Crystal", false).gameObject);
			m_Loader.m_CrystalFXGOList.Add(Add<Transform>(null, "CrystalFX", false).gameObject);
		}
		Set(m_Loader, "m_IsFightingCurrentlyAllowed", true);
		lAI.ManualStart();
		// Idle runs out on the next frames and both fighters enter Ready.
		EngineHost.Run(0.2f);
	}

	/// <summary>
	/// The cutscene asset CutsceneManager plays for this id: one clip of a second whose events call
	/// these functions with these arguments at these times ("End" ends it).
	/// </summary>
	protected static void Cutscene(ECutsceneId aId, params (float, string, string)[] aEvents)
	{
		GameObject lPrefab = new GameObject("Cutscene" + aId);
		lPrefab.SetActive(false);
		State lPlay = new State { name = "Play", length = 1f };
		foreach ((float lTime, string lFunction, string lParameter) in aEvents)
		{
			// "End" becomes a call of EndCutscene; any other function name is used as given.
			lPlay.events.Add(new StateEvent { time = lTime, function = lFunction == "End" ? "EndCutscene" : lFunction, parameter = lParameter });
		}
		Anim(lPrefab, lPlay);
		CutsceneController lController = lPrefab.AddComponent<CutsceneController>();
		lController.m_CutSceneName = aId;
		lController.m_Actors = new List<GameObject>();
		RData lData = new RData();
		Set(lData, "m_Target", lPrefab);
		ECutsceneMap lMap = ScriptableObject.CreateInstance<ECutsceneMap>();
		Set(lMap, "m_SerializedT", new List<ECutsceneId> { aId });
		Set(lMap, "m_SerializedU", new List<CutsceneConfiguration> { new CutsceneConfiguration { CutscenePrefab = lData } });
		// Called by hand, as Unity calls it after deserializing, so the map can read the two lists
		// just set.
		lMap.OnAfterDeserialize();
		// The map goes into a static field of ECutsceneMap, so each call of Cutscene replaces the
		// map before it: only the last id given is mapped.
		Set(typeof(ECutsceneMap), "m_Mapper", lMap);
	}

	protected ComboHandler Combo { get { return m_Toa.GetComponent<ComboHandler>(); } }

	protected float Health(GameObject aFighter)
	{
		return aFighter.GetComponent<HealthHandler>().CurrentHealth;
	}

	/// <summary>
	/// Steps frames until the condition holds, at most aSeconds; tells whether it held.
	/// </summary>
	protected static bool RunUntil(Func<bool> aCondition, float aSeconds = 3f)
	{
		// The condition is checked before each step and once more after the last, with time
		// counted in FrameTime steps. With a FrameTime of 0.02 and the default 3 seconds, about
		// 150 frames are stepped; a condition that already holds costs no frame.
		for (float lTime = 0f; lTime < aSeconds; lTime += EngineHost.FrameTime)
		{
			if (aCondition()) return true;
			EngineHost.Step();
		}
		return aCondition();
	}

	/// <summary>
	/// The pointer pressed at the first point, dragged along the others a frame each, then released:
	/// what a finger drawing a shape gives. EngineHost only queues straight swipes, so its queue is
	/// fed directly.
	/// </summary>
	protected static void Draw(params Vector2[] aPoints)
	{
		MethodInfo lQueue = typeof(Input).GetMethod("Host_QueueFrame", ANY);
		MethodInfo lSet = typeof(Input).GetMethod("Host_SetMouse", ANY);
		// The loop runs once more than there are points, queuing one frame each time. The first
		// frame presses at point 0, the middle ones pass null to move without changing the press,
		// and the last releases at the final point. Three points give four frames: press at p0,
		// move to p1, move to p2, release at p2. At least one point is needed, since with none the
		// index would be -1.
		for (int i = 0; i <= aPoints.Length; i++)
		{
			Vector2 lPoint = aPoints[Math.Min(i, aPoints.Length - 1)];
			bool? lPressed = i == 0 ? true : i == aPoints.Length ? false : (bool?)null;
			// lPoint and lPressed are declared inside the loop, so each queued action captures its
			// own values rather than the last ones.
			lQueue.Invoke(null, new object[] { (Action)(() => lSet.Invoke(null, new object[] { lPoint, 0, lPressed })) });
		}
	}
}
