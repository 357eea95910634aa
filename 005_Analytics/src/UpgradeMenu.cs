/*
 * Upgrade screen that borrows shared content from CustomScreenManager. Start logs the screen to
 * analytics, reads InitInfo as an UpgradeMenuStruct and attaches the content under this screen.
 * UnattachContent logs the stop, then detaches and deactivates the content. ExecWithString calls
 * the return callback when the default button tag arrives.
 */
using I2.Loc;
using UI.BattleImpl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Analytics;

public class UpgradeMenu : UIScreenWithParams
{
    public UpgradeMenuStruct m_Struct;

    private void Start()
    {

        MonoSingleton<Flurry>.Instance.LogFlowEvent(EScreen.BFSelector_Upgrade);
        MonoSingleton<Flurry>.Instance.LogStartUpgradeMenu();
        // The "as" cast gives null for any other type, and ExecWithString then ignores every tag.
        m_Struct = InitInfo as UpgradeMenuStruct;
        attachContent();
    }

    public void UnattachContent()
    {
        MonoSingleton<Flurry>.Instance.LogStopUpgradeMenu();
        GameObject content = BelmeZa.MonoSingleton<CustomScreenManager>.Instance.GetScreenContent(EScreen.BFSelector_Upgrade);
        // Detaching keeps the shared content alive when this screen is destroyed, since destroying
        // a parent also destroys its children.
        content.transform.SetParent(null);
        content.SetActive(false);
        // The popup animator lives on the borrowed canvas, so it is cleared together with the
        // detach.
        m_PopupAnimator = null;
    }

    private void attachContent()
    {
        GameObject content = BelmeZa.MonoSingleton<CustomScreenManager>.Instance.GetScreenContent(EScreen.BFSelector_Upgrade);
        content.transform.SetParent(this.transform);
        content.SetActive(true);
        UpgradeMenu_UpgradeLogic logic = content.GetComponent<UpgradeMenu_UpgradeLogic>();
        logic.UpdateExitButton(m_Struct, this, UnattachContent);
        // The borrowed canvas renders through this screen's first camera.
        logic.m_Canvas.worldCamera = m_ScreenCameras[0];
        m_PopupAnimator = logic.m_Canvas.GetComponent<Animator>();
        RegisterPopupAnimator();    // needed in order to work properly with the overall screen framework.
    }

    public override void ExecWithString(string aTag)
    {
        if (m_Struct == null)
        {
            return;
        }

        if (aTag == "UI_Button_Default")
        {
            m_Struct.m_CallbackOnReturn();
        }
    }
}
