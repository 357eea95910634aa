/*
 * Builds small scenes from bare GameObjects and components rather than a booted game, loading
 * assets from Data/Misc/Resources unless a test points the resources path at the shared Resources
 * folder. The constructor clears TestSetup state, sets EngineHost's resources and data paths,
 * forces a release build and collects every log message; Dispose undoes each of these and deletes
 * the temporary data folder. The helpers assemble the arena's camera rig, follow-target controller
 * templates, objects placed on z, and animators whose single "Play" state fires the given events
 * at the given times. Each test then advances time with EngineHost.Step or Run and asserts on
 * positions, audio, log lines or surviving objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Analytics;
using BelmeZa;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static UnityEngine.RuntimeAnimatorController;
using static TestSetup;
using Object = UnityEngine.Object;

/// <summary>
/// The camera blends, easing, sound and FX events, analytics, cutscenes and the loading screen, each
/// through its own classes as the arena or the framework joins them; assets from Data/Misc.
/// </summary>
public class MiscTests : IDisposable
{
	private static readonly string s_Data = Path.Combine(AppContext.BaseDirectory, "Data", "Misc", "Resources");
	/// <summary>
	/// Every message logged during the test; the analytics tests search it for the lines the
	/// analytics class writes.
	/// </summary>
	private readonly List<string> m_Log = new List<string>();
	/// <summary>
	/// Read when the fields are initialised, before the constructor forces a release build, so
	/// Dispose can restore the earlier setting.
	/// </summary>
	private readonly bool m_WasDebugBuild = EngineHost.IsDebugBuild;
	/// <summary>
	/// xUnit creates a new instance for each test, so each test gets its own empty data folder.
	/// </summary>
	private readonly string m_Data = Directory.CreateTempSubdirectory("misc").FullName;

	public MiscTests()
	{
		TestSetup.Forget();
		EngineHost.ResourcesPath = s_Data;
		EngineHost.DataPath = m_Data;
		EngineHost.IsDebugBuild = false;
		Application.logMessageReceived += OnLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		EngineHost.IsDebugBuild = m_WasDebugBuild;
		TestSetup.Forget();
		Directory.Delete(m_Data, true);
	}

	private void OnLog(string aMessage, string aStack, LogType aType)
	{
		m_Log.Add(aMessage);
	}

	// The arena's camera: the main camera with its blender, and the factory of these templates.
	private static CameraBlender CameraRig(params AbstractCameraController[] aTemplates)
	{
		GameObject lFactory = new GameObject("CameraFactory");
		// The factory object is kept inactive while its list is assigned, so its template list is
		// already in place when activation runs the component's Awake and OnEnable.
		lFactory.SetActive(false);
		lFactory.AddComponent<CameraControllerFactory>().m_CameraControllerPrefabs = new List<AbstractCameraController>(aTemplates);
		lFactory.SetActive(true);
		GameObject lCamera = new GameObject("Main Camera");
		lCamera.tag = "MainCamera";
		lCamera.AddComponent<Camera>();
		// With no templates, as in the voice cutscene test, the factory starts with an empty list.
		return lCamera.AddComponent<CameraBlender>();
	}

	// A controller template that keeps the camera on aTarget.
	private static CameraController Following(string aName, GameObject aTarget)
	{
		// The template stays inactive so its own follow components never run in the scene; aTarget
		// may be null.
		GameObject lTemplate = new GameObject(aName);
		lTemplate.SetActive(false);
		CameraController lController = lTemplate.AddComponent<CameraController>();
		lTemplate.AddComponent<FollowTargetPosition>().m_Target = aTarget;
		lTemplate.AddComponent<FollowTargetOrientation>().target = aTarget;
		return lController;
	}

	private static GameObject At(string aName, float aZ)
	{
		GameObject lObject = new GameObject(aName);
		lObject.transform.position = new Vector3(0f, 0f, aZ);
		return lObject;
	}

	private static Animator Animate(GameObject aObject, params StateEvent[] aEvents)
	{
		Animator lAnimator = aObject.AddComponent<Animator>();
		// A one-state controller named "Play" whose events fire at their times as the state plays.
		lAnimator.runtimeAnimatorController = new RuntimeAnimatorController { states = new List<State> { new State { name = "Play", events = new List<StateEvent>(aEvents) } } };
		return lAnimator;
	}

	private static StateEvent Event(float aTime, string aFunction, Object aParameter)
	{
		return new StateEvent { time = aTime, function = aFunction, objectReferenceParameter = aParameter };
	}

	[Fact]
	public void CameraBlender_CrossfadesByTheEasedRatioOverTheDuration_ThenDropsTheOldController()
	{
		// Wide follows an object at z 4 and Close follows one at z 8. A CUT jumps straight to the
		// new controller, so a single step puts the camera at 4.
		CameraBlender lBlender = CameraRig(Following("Wide", At("Near", 4f)), Following("Close", At("Far", 8f)));
		AbstractCameraController lWide = lBlender.AddCameraTransition("Wide", EBlendType.CUT);
		EngineHost.Step();
		Assert.Equal(4f, lBlender.transform.position.z, 3);

		AbstractCameraController lClose = lBlender.AddCameraTransition(new CameraControllerTransition
		{
			m_ControllerName = "Close", m_BlendType = EBlendType.CROSSFADE, m_TransitionDuration = 1f,
			m_TransitionEasingFct = EEasingFunctionType.QUADRATIC, m_TransitionEasingMode = EEasingMode.EASE_IN
		});
		EngineHost.Run(0.5f);
		// Half the time, a quarter of the way.
		Assert.Equal(5f, lBlender.transform.position.z, 2);
		Assert.Same(lClose, lBlender.CurrentCameraController);
		Assert.Equal(2, lBlender.RegisteredCameraControllers.Count);

		EngineHost.Run(0.6f);
		Assert.Equal(8f, lBlender.transform.position.z, 3);
		// Once the blend ends, the old controller is destroyed, and a destroyed Unity object
		// compares equal to null.
		Assert.True(lWide == null);
		Assert.Equal("Close", Assert.Single(lBlender.RegisteredCameraControllers).name);
	}

	[Fact]
	public void CameraBlender_AFadeOutHoldsTheNewControllerWhereItEnteredTillTheEnd_BadRequestsAddNothing()
	{
		GameObject lFar = At("Far", 8f);
		CameraBlender lBlender = CameraRig(Following("Wide", At("Near", 4f)), Following("Close", lFar));
		lBlender.AddCameraTransition("Wide", EBlendType.CUT);
		// The COUNT blend type and a null name are both rejected with null, and neither registers
		// a controller.
		Assert.Null(lBlender.AddCameraTransition("Close", EBlendType.COUNT, 1f));
		Assert.Null(lBlender.AddCameraTransition((string)null));
		lBlender.AddCameraTransition("Close", EBlendType.FADE_OUT, 1f);
		EngineHost.Step();
		Assert.Equal(2, lBlender.RegisteredCameraControllers.Count);

		// Far moves to 12 after the fade has begun; the midpoint value uses the 4-unit gap to the
		// entry z of 8, not to 12, and only the end jumps to 12.
		lFar.transform.position = new Vector3(0f, 0f, 12f);
		EngineHost.Run(0.5f);
		Assert.Equal(4f + 4f * 16f / 30f, lBlender.transform.position.z, 2);
		EngineHost.Run(0.6f);
		Assert.Equal(12f, lBlender.transform.position.z, 3);
	}

	[Fact]
	public void CameraFactory_ASecondFactoryGoesAndTheFirstStillMakesTheControllers()
	{
		CameraBlender lBlender = CameraRig(Following("Wide", At("Near", 4f)));
		CameraControllerFactory lFactory = CameraControllerFactory.Instance;
		// The second factory removes itself within a step, and Instance stays on the first one,
		// which keeps building controllers.
		new GameObject("SecondFactory").AddComponent<CameraControllerFactory>();
		EngineHost.Step();
		Assert.Same(lFactory, CameraControllerFactory.Instance);
		Assert.NotNull(lBlender.AddCameraTransition("Wide", EBlendType.CUT));
	}

	[Theory]
	[InlineData(EEasingFunctionType.LINEAR, EEasingMode.EASE_IN, 0f, 0.3f, 0.3f)]
	[InlineData(EEasingFunctionType.CUBIC, EEasingMode.EASE_OUT, 0f, 0.5f, 0.875f)]
	[InlineData(EEasingFunctionType.QUADRATIC, EEasingMode.EASE_IN_OUT, 0f, 0.25f, 0.125f)]
	[InlineData(EEasingFunctionType.QUADRATIC, EEasingMode.EASE_IN_OUT, 0f, 0.75f, 0.875f)]
	[InlineData(EEasingFunctionType.POWER, EEasingMode.EASE_IN, 4f, 0.5f, 0.0625f)]
	[InlineData(EEasingFunctionType.SIN, EEasingMode.EASE_IN, 0f, 0.5f, 0.29289f)]
	[InlineData(EEasingFunctionType.SIN, EEasingMode.EASE_OUT, 0f, 0.5f, 0.70711f)]
	[InlineData(EEasingFunctionType.SIN, EEasingMode.EASE_IN_OUT, 0f, 0.25f, 0.14645f)]
	[InlineData(EEasingFunctionType.EXPONENTIAL, EEasingMode.EASE_IN, 2f, 0.5f, 0.26894f)]
	[InlineData(EEasingFunctionType.EXPONENTIAL, EEasingMode.EASE_IN_OUT, 2f, 0.75f, 0.86553f)]
	[InlineData(EEasingFunctionType.EXPONENTIAL, EEasingMode.EASE_IN_OUT, 0f, 0.3f, 0.3f)]
	[InlineData(EEasingFunctionType.CUBIC, EEasingMode.COUNT, 0f, 0.3f, 0.3f)]
	public void Easing_EachFunctionAndModeShapesTheRatio(EEasingFunctionType aType, EEasingMode aMode, float aParam, float aRatio, float aExpected)
	{
		// Results are checked to 4 decimals. Worked cases: cubic ease-out at 0.5 gives 1 − 0.5³ =
		// 0.875; quadratic in-out at 0.25 gives 2 × 0.25² = 0.125; power 4 gives 0.5⁴ = 0.0625;
		// sine ease-in gives 1 − cos(π/4) ≈ 0.29289. Exponential with a parameter of 0, and the
		// COUNT mode, both leave the ratio unchanged.
		Assert.Equal(aExpected, EasingFunctionFactory.GetEasingFunction(aType, aMode, aParam)(aRatio), 4);
	}

	[Fact]
	public void SoundEvents_PlayTheirNamedSoundThroughTheAudioManagerByChance()
	{
		// Sound banks are read from the shared Resources folder, not from Data/Misc.
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		AudioManager.Instance.LoadSoundBanks(new List<RDataAndEnum<SoundCategory>> { ESoundBankMap.Value[SoundBank.ToaCombatSFX] });
		SfxData lBlock = ScriptableObject.CreateInstance<SfxData>();
		lBlock.Sound = ESounds.Toa_Block_SFX;
		// Left at its default Ratio, the dodge sound is expected never to play; Ratio 1.0 always
		// plays.
		MayPlaySfxData lNever = ScriptableObject.CreateInstance<MayPlaySfxData>();
		lNever.Sound = ESounds.Toa_Dodge_SFX;
		MayPlaySfxData lAlways = ScriptableObject.CreateInstance<MayPlaySfxData>();
		lAlways.Sound = ESounds.Toa_Air01_SFX;
		lAlways.Ratio = 1.0;
		ChooseRandomSfxData lOneOf = ScriptableObject.CreateInstance<ChooseRandomSfxData>();
		// A one-entry list makes the random pick certain.
		lOneOf.ListSound = new List<ESounds> { ESounds.Toa_Clash_SFX };

		GameObject lToa = new GameObject("Tahu");
		lToa.AddComponent<SfxHandler>();
		// Two events share time 0.2 and both fire; the 0.5 second run covers every event time.
		Animate(lToa, Event(0.1f, "SfxEvent", lBlock), Event(0.2f, "MayPlaySfxEvent", lNever),
			Event(0.2f, "MayPlaySfxEvent", lAlways), Event(0.3f, "RandomSfxEvent", lOneOf));
		EngineHost.Run(0.5f);
		Assert.True(AudioController.IsPlaying("Toa_Block_SFX"));
		Assert.True(AudioController.IsPlaying("Toa_Air01_SFX"));
		Assert.True(AudioController.IsPlaying("Toa_Clash_SFX"));
		Assert.False(AudioController.IsPlaying("Toa_Dodge_SFX"));
	}

	[Fact]
	public void FxEvent_SpawnsAtTheAnchorUnderIt_GoesWhenItsParticlesDie_AndNotWhileTheFxCheatIsOff()
	{
		// The arena's loader, as FxListener finds it.
		new GameObject("BattleLoader").AddComponent<BattleLoaderTemp>().enabled = false;
		CheatModule lCheats = new GameObject("CheatModule").AddComponent<CheatModule>();
		GameObject lToa = At("Tahu", 2f);
		lToa.AddComponent<AnchorHandler>();
		GameObject lHead = new GameObject("Head");
		// The head is kept inactive while it is parented and its anchor type is set, so
		// RegisterAnchor sees Head when it activates.
		lHead.SetActive(false);
		lHead.transform.SetParent(lToa.transform, false);
		lHead.transform.localPosition = new Vector3(0f, 2f, 0f);
		lHead.AddComponent<RegisterAnchor>().AnchorType = EAnchorType.Head;
		lHead.SetActive(true);
		lToa.AddComponent<FxListener>();

		FxData lFx = ScriptableObject.CreateInstance<FxData>();
		lFx.Poolgroup = PoolUtil.EPoolGroup.NOT_POOLED;
		lFx.PrefabWhenNotPooled = Resources.Load<GameObject>("Fx/Spark");
		lFx.Position = new FxData.Anchor { Target = FxData.ETarget.Self, AnchorType = EAnchorType.Head };
		lFx.Rotation = new FxData.Anchor { Target = FxData.ETarget.Override, Override = new Vector3(0f, 90f, 0f) };
		lFx.IsChildOfPositionAnchor = true;
		Animate(lToa, Event(0.1f, "FxEvent", lFx));
		EngineHost.Run(0.3f);

		ParticleSystem lSpark = Object.FindObjectOfType<ParticleSystem>();
		Assert.Same(lHead.transform, lSpark.transform.parent);
		// The toa stands at z 2 and the head is 2 units above it, so the spark appears at (0, 2,
		// 2), under the head, turned 90° by the rotation override.
		Assert.Equal(new Vector3(0f, 2f, 2f), lSpark.transform.position);
		Assert.Equal(90f, lSpark.transform.eulerAngles.y, 2);
		// Once its particles have died, the spark object is gone.
		EngineHost.Run(1.2f);
		Assert.Null(Object.FindObjectOfType<ParticleSystem>());

		// With the Toggle FX cheat run, a direct FxEvent spawns nothing.
		lCheats.ActiveCheatSection.CheatList.Find(aCheat => aCheat.Title == "Toggle FX").Execute();
		lToa.GetComponent<FxListener>().FxEvent(lFx);
		Assert.Null(Object.FindObjectOfType<ParticleSystem>());
	}

	// A fighter at z facing the other side, its position anchor half a unit ahead.
	private static GameObject Fighter(string aName, bool aIsPlayer, float aZ)
	{
		GameObject lFighter = At(aName, aZ);
		// The player faces +z and the enemy −z, so the anchor sits half a unit toward the
		// opponent; an enemy at 6 has its anchor at 5.5.
		lFighter.transform.rotation = Quaternion.LookRotation(aIsPlayer ? Vector3.forward : Vector3.back);
		lFighter.AddComponent<Animator>();
		Character lCharacter = lFighter.AddComponent<Character>();
		lCharacter.IsPlayer = aIsPlayer;
		lCharacter.m_AnchorPosition = new GameObject("Anchor").transform;
		lCharacter.m_AnchorPosition.SetParent(lFighter.transform, false);
		lCharacter.m_AnchorPosition.localPosition = new Vector3(0f, 0f, 0.5f);
		return lFighter;
	}

	[Fact]
	public void MotionCurves_MoveTheFighterFromItsStateEntry_NotPastTheOpponentNorTheWallNorTheFloor()
	{
		// The arena's loader with its player start, its Toa and its enemy.
		BattleLoaderTemp lLoader = new GameObject("BattleLoader").AddComponent<BattleLoaderTemp>();
		lLoader.enabled = false;
		lLoader.m_PlayerStartPos = new GameObject("PlayerStart").transform;
		GameObject lToa = Fighter("Tahu", true, 0f);
		Set(lLoader, "m_GameObjectPerToa", new Dictionary<ETOA, GameObject> { { ETOA.Tahu, lToa } });
		Set(lLoader, "m_CurrentToaId", (ETOA?)ETOA.Tahu);
		Set(lLoader, "m_EnemiesGO", new[] { Fighter("Enemy", false, 6f) });
		lToa.AddComponent<MotionCurvesHandler>().PositionAnchor = lToa.GetComponent<Character>().m_AnchorPosition;
		Animator lCurves = lToa.GetComponent<Animator>();
		lCurves.SetFloat("PowerCurve", 0.5f);
		lCurves.SetFloat("MoveCurve", 4f);
		lCurves.SetFloat("ForwardCurve", 1f);
		lCurves.SetFloat("UpCurve", 1f);
		EngineHost.Step();
		// With these curve values, one step moves the fighter 2 forward along z and 1 up.
		Assert.Equal(new Vector3(0f, 1f, 2f), lToa.transform.position);

		// Anchors meet: the enemy's is at 5.5.
		lCurves.SetFloat("ForwardCurve", 5f);
		EngineHost.Step();
		// The toa's anchor is 0.5 ahead of it, so meeting the enemy's anchor at 5.5 stops the toa
		// at z 5.
		Assert.Equal(new Vector3(0f, 0f, 5f), lToa.transform.position);

		// Backward: nothing behind cancels it, a wall stops it; the floor holds it up.
		lCurves.SetFloat("ForwardCurve", -1f);
		lCurves.SetFloat("UpCurve", -3f);
		EngineHost.Step();
		// An UpCurve of −3 does not take y below 0.
		Assert.Equal(Vector3.zero, lToa.transform.position);
		GameObject lWall = At("Wall", -1.5f);
		// A box 1 deep centred at −1.5 spans −2 to −1, so the fighter stops at its face, z −1.
		lWall.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 1f);
		EngineHost.Step();
		Assert.Equal(-1f, lToa.transform.position.z, 3);
	}

	[Fact]
	public void CheatModule_InAReleaseBuildDrawsNoCheatsButtonAndNoFpsScreen()
	{
		new GameObject("CheatModule").AddComponent<CheatModule>().m_DisplayButtonCheatConsole = true;
		EngineHost.Run(0.2f);
		// The constructor forced a release build, so even with the display flag set, no Cheats
		// button is drawn and no ScreenManager is created.
		Assert.False(EngineHost.PressGUIButton("Cheats"));
		Assert.False(ScreenManager.IsInstantiated);
	}

	[Fact]
	public void Analytics_LevelsAreTimedEvents_CancelOutranksWin_LoggedErrorsAndExceptionsReachFlurry()
	{
		Flurry lFlurry = Flurry.Instance;
		lFlurry.InitFlurry();
		lFlurry.LogStartLevel(3);
		EngineHost.Run(2f);
		// Both flags true reports Cancel rather than Win; both false reports Lose.
		lFlurry.LogCompleteLevel(3, true, true);
		lFlurry.LogCompleteLevel(4, false, false);
		UnityEngine.Debug.LogError("Missing prefab");
		UnityEngine.Debug.LogException(new InvalidOperationException("Broken"));

		Assert.Contains("FlurryAndroid.Init(YOUR_ANDROID_RELEASE_API_KEY)", m_Log);
		Assert.Contains("FlurryAndroid.LogEvent(TimeLevel 3, timed True)", m_Log);
		Assert.Contains("FlurryAndroid.LogEvent(CompleteLevel 3, {State=Cancel})", m_Log);
		Assert.Contains("FlurryAndroid.LogEvent(CompleteLevel 4, {State=Lose})", m_Log);
		string lEnd = m_Log.Find(aLine => aLine.StartsWith("FlurryAndroid.EndTimedEvent(TimeLevel 3, {Duration="));
		// The duration is read from the text after '=' with the closing ')' and '}' trimmed, and
		// it must be about the 2 seconds run, to 1 decimal.
		Assert.Equal(2f, float.Parse(lEnd.Substring(lEnd.IndexOf('=') + 1).TrimEnd(')', '}')), 1);
		// Logged errors and exceptions are both forwarded as OnError lines.
		Assert.Contains("FlurryAndroid.OnError(Uncaught Unity Exception, Missing prefab, Flurry)", m_Log);
		Assert.Contains("FlurryAndroid.OnError(Uncaught Unity Exception, InvalidOperationException: Broken, Flurry)", m_Log);
	}

	[Fact]
	public void Analytics_ASecondCopyGoingLeavesTheLiveOne_ADestroyedOneReportsNoMoreErrors()
	{
		Flurry lFlurry = Flurry.Instance;
		lFlurry.InitFlurry();
		// Destroying a second copy leaves Instance on the live one and does not dispose it.
		Object.Destroy(new GameObject("Copy").AddComponent<Flurry>().gameObject);
		EngineHost.Step();
		Assert.Same(lFlurry, Flurry.Instance);
		Assert.DoesNotContain("FlurryAndroid.Dispose()", m_Log);

		Object.Destroy(lFlurry.gameObject);
		EngineHost.Step();
		Assert.Contains("FlurryAndroid.Dispose()", m_Log);
		UnityEngine.Debug.LogError("Missing prefab");
		// After the live one is destroyed and disposed, logged errors are no longer forwarded.
		Assert.DoesNotContain(m_Log, aLine => aLine.StartsWith("FlurryAndroid.OnError"));
	}

	[Fact]
	public void Cutscene_PlaysOneAtATime_ItsEventsMoveItAndBindTheCutsceneCamera_PauseHoldsTheEnd()
	{
		CameraBlender lBlender = CameraRig(Following("CutsceneCamera", null));
		CutsceneManager lManager = new GameObject("Cutscenes").AddComponent<CutsceneManager>();
		List<ECutsceneId> lEnded = new List<ECutsceneId>();
		lManager.OnCutsceneEnd += lEnded.Add;
		lManager.PlayCutscene(ECutsceneId.UNITY_TAHU, Vector3.zero, Quaternion.identity);
		// A second request while one cutscene plays adds nothing, so exactly one controller
		// exists.
		lManager.PlayCutscene(ECutsceneId.UNITY_TAHU);
		CutsceneController lCutscene = Assert.Single(Object.FindObjectsOfType<CutsceneController>());

		EngineHost.Run(1f);
		// After 1 second, the cutscene's events have moved it to (1, 0, 5), shown its first actor
		// and switched the blender to CutsceneCamera.
		Assert.Equal(new Vector3(1f, 0f, 5f), lCutscene.transform.position);
		Assert.True(lCutscene.m_Actors[0].activeSelf);
		Assert.Equal("CutsceneCamera", lBlender.CurrentCameraController.name);
		Assert.Equal(new Vector3(1f, 3f, -1f), lBlender.transform.position);

		lManager.PauseCutscene();
		// While paused, 2 seconds pass without the end firing; the end comes only after the
		// resume.
		EngineHost.Run(2f);
		Assert.Empty(lEnded);
		lManager.ResumeCutscene();
		EngineHost.Run(1.5f);
		Assert.Equal(new List<ECutsceneId> { ECutsceneId.UNITY_TAHU }, lEnded);
		Assert.Null(Object.FindObjectOfType<CutsceneController>());
	}

	// A cutscene with a voice bank, as a derived controller names it.
	private class VoiceCutscene : CutsceneController
	{
		protected override RData GetCutSceneVOSoundBank()
		{
			// Returns the combat SFX bank, which makes this cutscene load and unload a sound bank.
			return ESoundBankMap.Value[SoundBank.ToaCombatSFX].m_RData;
		}
	}

	[Fact]
	public void Cutscene_WithAVoiceBankLoadsItOnceTheAudioManagerIsThere_AndUnloadsItWhenItGoes()
	{
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		CameraRig();
		GameObject lCutscene = new GameObject("VoiceCutscene");
		lCutscene.AddComponent<Animator>();
		lCutscene.AddComponent<VoiceCutscene>();
		EngineHost.Run(0.2f);
		// No AudioManager has been touched yet in this test, so the bank is not loaded.
		Assert.Null(AudioController.GetCategory("CombatSFX"));

		Assert.NotNull(AudioManager.Instance);
		EngineHost.Run(0.5f);
		// After AudioManager.Instance is used, the bank loads within 0.5 seconds, and destroying
		// the cutscene unloads it again.
		Assert.NotNull(AudioController.GetCategory("CombatSFX"));
		Object.Destroy(lCutscene);
		EngineHost.Run(0.1f);
		Assert.Null(AudioController.GetCategory("CombatSFX"));
	}

	[Fact]
	public void DottedNumbers_ReadTheSameUnderACommaDecimalCulture()
	{
		CultureInfo lWas = CultureInfo.CurrentCulture;
		CultureInfo lComma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		// A culture where ',' is the decimal separator and '.' groups digits, so a
		// culture-dependent parse would misread "1.5".
		lComma.NumberFormat.NumberDecimalSeparator = ",";
		lComma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = lComma;
		try
		{
			ParameterSetter lSetter = ScriptableObject.CreateInstance<ParameterSetter>();
			lSetter.ParameterName = "Speed";
			lSetter.Type = ParameterSetter.ParameterType.Float;
			lSetter.Value = "1.5";
			Animator lAnimator = new GameObject("Actor").AddComponent<Animator>();
			lAnimator.runtimeAnimatorController = new RuntimeAnimatorController { states = new List<State> { new State { name = "Idle", behaviours = new List<StateMachineBehaviour> { lSetter } } } };
			EngineHost.Step();
			Assert.Equal(1.5f, lAnimator.GetFloat(Animator.StringToHash("Speed")));

			Vector3 lPosition = new Vector3();
			// Inside the vector text, commas separate the components, and the dotted numbers must
			// still read as decimals.
			lPosition.Parse("(1.5,0,-2.25)");
			Assert.Equal(new Vector3(1.5f, 0f, -2.25f), lPosition);
		}
		finally
		{
			// The culture is restored in finally, so a failed assert does not leave other tests
			// running under it.
			CultureInfo.CurrentCulture = lWas;
		}
	}

	[Fact]
	public void LoadingScreen_CoversALevelChangeForFiveSecondsWhileTheNextLevelsListLoads()
	{
		ScreenManager lScreens = ScreenManager.Instance;
		lScreens.m_LoadingScreen = new RData("7d1e0c2a9b3f4e51a6c8d2f04b1e9a03");
		// The first change skips the loading screen and only gives the later transition a previous
		// scene to record.
		lScreens.ChangeLevelWithoutTransition(new RData("7d1e0c2a9b3f4e51a6c8d2f04b1e9a04"));
		EngineHost.Run(0.1f);
		lScreens.ChangeLevel(new RData("7d1e0c2a9b3f4e51a6c8d2f04b1e9a05"));
		EngineHost.Run(1f);
		Loading lLoading = Object.FindObjectOfType<Loading>();
		Assert.Equal("Previous", lLoading.m_PreviousScreen.name);
		Assert.Equal("Next", SceneManager.GetActiveScene().name);
		// The loading screen is still up 4.5 seconds after ChangeLevel and gone by 5.5, while
		// "Next" was already active after 1 second.
		EngineHost.Run(3.5f);
		Assert.NotNull(Object.FindObjectOfType<Loading>());
		EngineHost.Run(1f);
		Assert.Null(Object.FindObjectOfType<Loading>());
	}

	/// <summary>
	/// A pause with nothing listening, as with no QTE in the scene, freezes time; the resume gives
	/// back the scale asked for.
	/// </summary>
	[Fact]
	public void TimeScale_PauseAndResumeWithNoListener()
	{
		TimeScaleManager.SetTimeScale(0.5f);
		// With no listener, the pause sets the time scale and the paused unscaled delta to 0.
		TimeScaleManager.PauseGame();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, TimeScaleManager.UnscaledDeltaTimeWithPause);
		TimeScaleManager.UnpauseGame();
		// The resume restores the 0.5 that was set, not 1.
		Assert.Equal(0.5f, Time.timeScale);
	}
}
