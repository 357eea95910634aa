/*
 * On Start, logs the fight selector flow event and points every battlefield scene changer at the
 * ProgressionManager's battlefield scene with manual loading. Its init infos make a pause menu
 * struct whose reset and quit both just hide this screen.
 */
using System.Collections.Generic;
using Analytics;
using BelmeZa;

public class FightSelector : UIScreenWithParams
{
    public List<SceneChangerAndScreenShower> m_BattlefieldSceneChanger;

    public void Start()
    {
        Flurry.Instance.LogFlowEvent(EScreen.FightSelector);
        if (m_BattlefieldSceneChanger != null && m_BattlefieldSceneChanger.Count > 0)
        {
            foreach (var sceneChanger in m_BattlefieldSceneChanger)
            {
                // Read once at Start, so a later change to BattlefieldScene does not reach these
                // changers.
                sceneChanger.m_Scene = BelmeZa.MonoSingleton<ProgressionManager>.Instance.BattlefieldScene;
                sceneChanger.EnforceManualLoading = true;
            }
        }
    }

    public override object GenerateInitInfos(string aStr)
    {
        PauseMenuStruct lResult = new PauseMenuStruct();
        lResult.m_NeedConfirm = false;
        lResult.m_CallbackReset = HideThisScreen;
        lResult.m_CallbackQuit = HideThisScreen;
        return lResult;
    }

    public void HideThisScreen()
    {
        ScreenManager.Instance.HideScreen(this);
    }
}
