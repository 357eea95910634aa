/*
 * Shows a title and message whose localisation terms arrive through InitInfos and are translated
 * before display.
 */
using BelmeZa;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class InformationScreen : UIScreenWithParams
{
    public class InformationScreenStruct
    {
        public string m_WantedTitle;
        public string m_WantedMessage;
    }

    public override void InitInfos(object initInfo)
    {
        // The cast uses as, so initInfo must be an InformationScreenStruct for the next lines to
        // read its terms.
        m_Struct = initInfo as InformationScreenStruct;
        m_TitleText.text = LocalizationManager.GetTermTranslation(m_Struct.m_WantedTitle);
        m_MessageText.text = LocalizationManager.GetTermTranslation(m_Struct.m_WantedMessage);
    }

    private InformationScreenStruct m_Struct;

    public Text m_TitleText;
    public Text m_MessageText;
}
