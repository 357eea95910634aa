/*
 * Boots the application. Once the manager launcher reports ready, it loads the sound banks, starts
 * the menu music and ambience, loads saved options, raises OnInitialLoadingComplete and then sets
 * IsLoadingComplete. Start also sends startup figures to Flurry, reading the progression and
 * currency managers directly. LaunchTitleScreen then either jumps into a forced level or shows the
 * title screen. CreateRdataFromPath splits a slash-separated path into a directory and a name.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using System.Collections.Generic;

[AllalorManager]
public class Starter : MonoSingleton<Starter>
{
    public delegate void LoadComplete();
    /// <summary>
    /// This event is static, so listeners need no reference to the Starter instance. It is raised
    /// at the end of PreloadingGame.
    /// </summary>
    public static event LoadComplete OnInitialLoadingComplete;

    private bool mIsLoadingComplete;

    public bool IsLoadingComplete
    {
        get
        {
            return mIsLoadingComplete;
        }
    }

    protected override void Init()
    {
        
    }

    void Start()
    {
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 30;

        // If the launcher finished before this Start ran, its event has already fired. The handler
        // is therefore called directly instead of waiting for it.
        if (ManagerLauncher.Instance.IsInit)
        {
            ManagerLauncher_OnManagersLaunched();
        }
        else
        {
            ManagerLauncher.OnManagersLaunched += new System.Action(ManagerLauncher_OnManagersLaunched);
        }

        // These analytics calls run at once rather than after the launcher is ready, so they
        // report progression and currency values as they stand when Start runs.
        Analytics.Flurry.Instance.InitFlurry();
        Analytics.Flurry.Instance.LogStartApplication();
        Analytics.Flurry.Instance.LogHighestBattleFieldCompleted(ProgressionManager.Instance.GetHighestBattleField());        
        Analytics.Flurry.Instance.LogNumberStar(ProgressionManager.Instance.AcquiredStarsCount);
        Analytics.Flurry.Instance.LogTotalCrystal(CurrencyManager.Instance.TotalCrystal);
        Analytics.Flurry.Instance.LogUnspentCrystal(CurrencyManager.Instance.UnspentCrystal);
    }

    protected override void OnDestroy()
    {
        try
        {
            // This covers the case where the object is destroyed before the launcher ever fired,
            // so the launcher does not call back into a destroyed object.
            ManagerLauncher.OnManagersLaunched -= new System.Action(ManagerLauncher_OnManagersLaunched);
        }
        catch (System.Exception e)
        {
            //Used to catch a invocation exception when the object has been destroyed
        }
        base.OnDestroy();
    }

    void ManagerLauncher_OnManagersLaunched()
    {
        try
        {
            // Removing the handler first means a second launch event cannot start the preload
            // coroutine again.
            ManagerLauncher.OnManagersLaunched -= new System.Action(ManagerLauncher_OnManagersLaunched);
        }
        catch (System.Exception e)
        {
            //Used to catch a invocation exception when the object has been destroyed
        }

        StartCoroutine(PreloadingGame());
    }

    private void OnMainMenuLoaded(UIScreen aScreen)
    {
        Debug.Log("OnMainMenuLoaded");
    }

    IEnumerator PreloadingGame()
    {
        List<RDataAndEnum<SoundCategory>> soundToLoad = new List<RDataAndEnum<SoundCategory>>()
        {
            ESoundBankMap.GetValue(SoundBank.UISFX),
            ESoundBankMap.GetValue(SoundBank.MainMusic),
            ESoundBankMap.GetValue(SoundBank.MainAmbiance),
            ESoundBankMap.GetValue(SoundBank.ToaCombatSFX),
            ESoundBankMap.GetValue(SoundBank.SpiritCombatSFX),
            ESoundBankMap.GetValue(SoundBank.UnitySFX),
            ESoundBankMap.GetValue(SoundBank.PlaceholderSFX),
            ESoundBankMap.GetValue(SoundBank.SpiderSwarmCombatSFX),
            ESoundBankMap.GetValue(SoundBank.ShadowTrapSFX),
            ESoundBankMap.GetValue(SoundBank.ThugCombatSFX),
            ESoundBankMap.GetValue(SoundBank.SummonerCombatSFX),
            ESoundBankMap.GetValue(SoundBank.GrinderCombatSFX),
            ESoundBankMap.GetValue(SoundBank.BasherCombatSFX),
            ESoundBankMap.GetValue(SoundBank.HunterCombatSFX),
            ESoundBankMap.GetValue(SoundBank.BehemothCombatSFX)
        };

        yield return AudioManager.Instance.LoadSoundBanks<SoundCategory>(soundToLoad);
        
        AudioManager.Instance.PlayMusic(ESounds.Menu_Music.ToString(), Vector3.zero, AudioManager.Instance.gameObject.transform);
        AudioManager.Instance.PlaySound(ESounds.Comic1_Ambience.ToString(), Vector3.zero, AudioManager.Instance.gameObject.transform);

        SaveOptions.Instance.LoadOptions();

        // Listeners run while IsLoadingComplete is still false, because the flag is set only after
        // the event returns.
        if(OnInitialLoadingComplete != null)
        {
            OnInitialLoadingComplete();
        }

        mIsLoadingComplete = true;
    }
    
    public void LaunchTitleScreen()
    {
        // A non-empty forced scene path skips the title screen and loads that level directly as
        // battlefield 1, fight 1.
        if (ForceStarterScene.Instance.m_ForceSceneToLoad != string.Empty)
        {
            ProgressionManager.Instance.StartBattlefield(1);
            ProgressionManager.Instance.CurrentFightId = 1;
            RData levelToLoad = CreateRdataFromPath(ForceStarterScene.Instance.m_ForceSceneToLoad, typeof(UnityEngine.Object));
            ScreenManager.Instance.ChangeLevel(levelToLoad);
        }
        else
        {
            RDataAndLayer TitleScreen = EScreenMap.Value[EScreen.TitleScreen];
            ScreenManager.Instance.ChangeScreen(TitleScreen.m_Screen, TitleScreen.m_Layer, OnMainMenuLoaded);
        }
    }

    public static RData CreateRdataFromPath(string a_Path, System.Type a_Type)
    {
        // Example: "Levels/Forest/Scene1" splits into three parts, giving the name "Scene1".
        // Removing those six characters plus the slash leaves the directory "Levels/Forest". A
        // path with no slash gives a negative start index, and Remove throws.
        string[] splitPath = a_Path.Split(new string[1] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);
        string rDataName = splitPath[splitPath.Length - 1];
        string rDataDirectory = a_Path.Remove(a_Path.Length - rDataName.Length - 1);
        return new RData(rDataDirectory, rDataName, a_Type);
    }
    
}
