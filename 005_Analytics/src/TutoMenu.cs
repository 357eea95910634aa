/*
 * Tutorial popup screen. InitInfos takes a close callback and fills the title and description for
 * the current tutorial step. UpdatePage reads the step's visual number from TutorialManager, looks
 * up localization terms at that index, and hides the whole screen when the number is negative. On
 * the BuySkill step, the first sub-screen prefab is also instantiated under the content parent.
 * Closing plays the popup-out animation, then calls the callback, then hides the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;
using BelmeZa;

public class TutoMenu : UIScreenWithParams
{
    public Text m_TitleText;
    public Text m_DescriptionText;

    public TutoMenuInfo m_TutorialInfos;

    public Transform m_ContentParent;

    public Text m_NumberText;

    public List<RData> m_TutoSubScreenRDatas;
    private GameObject[] m_InstantiatedRDatas;

    private System.Action m_Callback;

    private int m_CurrentSubScreenId;

    void Start()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void InitInfos(object initInfo)
    {
        // The explicit cast throws if initInfo is neither an Action nor null. A null callback is
        // skipped on close.
        m_Callback = (System.Action)initInfo;

        UpdatePage();

        if (MonoSingleton<TutorialManager>.Instance.CurrentStep == ETutorialStep.BuySkill)
        {
            // The array is sized to every sub-screen, but only index 0 is filled here.
            m_InstantiatedRDatas = new GameObject[m_TutoSubScreenRDatas.Count];
            m_InstantiatedRDatas[0] = (GameObject)Instantiate(m_TutoSubScreenRDatas[0].target);
            m_InstantiatedRDatas[0].SetActive(true);
            // Passing false keeps the prefab's local layout values instead of its world position.
            m_InstantiatedRDatas[0].transform.SetParent(m_ContentParent, false);
        }
    }

    public void UpdatePage()
    {
        // The visual number is used directly as a list index. For example, 2 selects the third
        // TutoScreenInfo.
        m_CurrentSubScreenId = MonoSingleton<TutorialManager>.Instance.CurrentStepVisualNumber();

        if (m_CurrentSubScreenId >= 0)
        {
            m_TitleText.text = LocalizationManager.GetTermTranslation(m_TutorialInfos.m_TutoScreenInfos[m_CurrentSubScreenId].m_Title);
            m_DescriptionText.text = LocalizationManager.GetTermTranslation(m_TutorialInfos.m_TutoScreenInfos[m_CurrentSubScreenId].m_Description);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

        // The counter label always ends up hidden after a page update.
        UpdateNumber(-1);
    }

    public void UpdateNumber(int aNumber)
    {
        if (aNumber >= 0)
        {
            // For example, 2 shows "2/3". The denominator is fixed.
            m_NumberText.text = aNumber + "/3";
            m_NumberText.gameObject.SetActive(true);
        }
        else
        {
            m_NumberText.gameObject.SetActive(false);
        }
    }

    public void OnCloseBtn()
    {
        // The callback runs once the out animation completes, before the screen is hidden.
        PopupOut(() =>
        {
            if (m_Callback != null)
            {
                m_Callback();
            }
            ScreenManager.Instance.HideScreen(this);
        });
    }
}
