/*
 * Converts a language code string into the matching SDK legal-language value.
 */
using UnityEngine;

public static class Localization_Util
{
    #region Lego Keys
    static public LEGOSDKLegalLanguages GetLegoLanguage(string aLangage)
    {
        // Matching is exact and case-sensitive. Most cases use the bare language code, so "de-DE"
        // or "EN-us" fall through to the default.
        switch (aLangage)
        {
            case "en-US":
                return LEGOSDKLegalLanguages.LEGO_enUS;
            case "en-GB":
                return LEGOSDKLegalLanguages.LEGO_enGB;
            case "de":
                return LEGOSDKLegalLanguages.LEGO_deDE;
            case "es":
                return LEGOSDKLegalLanguages.LEGO_esES;
            case "nl":
                return LEGOSDKLegalLanguages.LEGO_nlNL;
            case "ja" : 
                return LEGOSDKLegalLanguages.LEGO_jaJP;
            case "ko" : 
                return LEGOSDKLegalLanguages.LEGO_koKR;
            case "fr":
                return LEGOSDKLegalLanguages.LEGO_frFR;
            case "da":
                return LEGOSDKLegalLanguages.LEGO_daDK;
            case "fi":
                return LEGOSDKLegalLanguages.LEGO_fiFI;
            case "sv":
                return LEGOSDKLegalLanguages.LEGO_svSE;
            case "nb":
                return LEGOSDKLegalLanguages.LEGO_nbNO;
            // "zh" and "zh-CN" both map to the simplified Chinese value.
            case "zh":
            case "zh-CN":
                return LEGOSDKLegalLanguages.LEGO_zhCN;
            case "cs":
                return LEGOSDKLegalLanguages.LEGO_csCZ;
            case "hu":
                return LEGOSDKLegalLanguages.LEGO_huHU;
            case "it":
                return LEGOSDKLegalLanguages.LEGO_itIT;
            case "pl":
                return LEGOSDKLegalLanguages.LEGO_plPL;
            case "ru":
                return LEGOSDKLegalLanguages.LEGO_ruRU;
            // "es-MX" gets its own value, separate from plain "es".
            case "es-MX":
                return LEGOSDKLegalLanguages.LEGO_esAR;
            // Any unlisted or unmatched code, for example "pt" or "en-AU", gets the US English
            // value.
            default:
                return LEGOSDKLegalLanguages.LEGO_enUS;
        }
    }
    #endregion
}
