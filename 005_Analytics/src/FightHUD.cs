/*
 * Fight HUD that pauses the battle and opens the Fight_Pause screen, either when Pause is called
 * or when the app loses focus or goes to the background. It listens to BattleLoaderTemp's Toa
 * events to track a tag-team switch. A disabled Toa sets m_IsTagTeaming, a Toa change clears it,
 * and while it is set the application-level pause is skipped. m_IsPaused stops a second pause
 * until Unpause resumes the game.
 */
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;
using AllalorTools;
using Analytics;

public class FightHUD : UIScreenWithParams
{
    public Animator m_Animator;
    bool m_IsPaused;
    bool m_IsTagTeaming = false;  // Avoid to pause the game when the app is put in the background since we are in a TagTeam Switch


    void Start()
    {
        BattleLoaderTemp.Instance.OnToaChange += onToaChange;
        BattleLoaderTemp.Instance.OnToaDisabled += onToaDisabled;
    }
    protected override void OnDestroy()
    {
        // Handlers are removed only while the loader instance still exists.
        if (BattleLoaderTemp.IsInstantiated)
        {
            BattleLoaderTemp.Instance.OnToaChange -= onToaChange;
            BattleLoaderTemp.Instance.OnToaDisabled -= onToaDisabled;
        }

        base.OnDestroy();
    }

    void onToaDisabled(GameObject aNewToa, ETOA aToaId)
    {
        m_IsTagTeaming = true;
    }

    void onToaChange(GameObject aNewToa, GameObject aOldToa)
    {
        m_IsTagTeaming = false;
    }

    public override object GenerateInitInfos(string aStr)
    {
        // Pause menu parameters: leaving must be confirmed, a confirmed leave calls
        // LeaveFight_UnloadSceneLevel, and the default action is Unpause.
        PauseMenuStruct t_Pms = new PauseMenuStruct();
        t_Pms.m_CallbackOnConfirmed = LeaveFight_UnloadSceneLevel;
        t_Pms.m_NeedConfirm = true;
        t_Pms.m_DefaultAction = Unpause;

        return t_Pms;
    }
    //For PauseMenu use
    public void LeaveFight_UnloadSceneLevel()
    {

    }

    public void Unpause()
    {
        m_IsPaused = false;

        BattleLoaderTemp.Instance.ResumeGame();

    }

    public void Pause()
    {

        // Pausing needs the game to be unpaused and the first Toa to be fully spawned; otherwise
        // the call does nothing.
        if (!m_IsPaused
            && BattleLoaderTemp.Instance.FirstToaFullySpawned)
        {
            m_IsPaused = true;

            BattleLoaderTemp.Instance.PauseGame();

            object t_Object = GenerateInitInfos(string.Empty);
            ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.Fight_Pause].m_Screen, t_Object, EScreenMap.Value[EScreen.Fight_Pause].m_Layer);
        }
    }

    /// <summary>
    /// Background and focus loss both route to Pause, whose m_IsPaused guard stops them from
    /// opening two pause screens when both fire.
    /// </summary>
    private void OnApplicationPause(bool aIsPaused)
    {
        if (aIsPaused)
        {
            if (!m_IsTagTeaming)
            {
                ForcePauseGame();
            }
        }
    }
    private void OnApplicationFocus(bool aIsFocused)
    {
        if (!aIsFocused)
        {
            if (!m_IsTagTeaming)
            {
                ForcePauseGame();
            }
        }
    }

    private void ForcePauseGame()
    {
        Pause();
    }
}
