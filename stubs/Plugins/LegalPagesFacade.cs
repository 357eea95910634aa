// Stand-in for the legal-pages SDK facade (LEGOSDKFacade) and its language enum: nothing is shown,
// each request prints which legal page would be presented in which language.
using UnityEngine;

public enum LEGOSDKLegalLanguages
{
	LEGO_enUS,
	LEGO_enGB,
	LEGO_deDE,
	LEGO_esES,
	LEGO_nlNL,
	LEGO_jaJP,
	LEGO_koKR,
	LEGO_frFR,
	LEGO_daDK,
	LEGO_fiFI,
	LEGO_svSE,
	LEGO_nbNO,
	LEGO_zhCN,
	LEGO_csCZ,
	LEGO_huHU,
	LEGO_itIT,
	LEGO_plPL,
	LEGO_ruRU,
	LEGO_esAR
}

public class LEGOSDKFacade
{
	private static LEGOSDKFacade s_Instance;

	public static LEGOSDKFacade Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new LEGOSDKFacade();
			}
			return s_Instance;
		}
	}

	public void PresentTermsOfUseInLEGOApps(LEGOSDKLegalLanguages aLanguage)
	{
		Present("Terms of Use", aLanguage);
	}

	public void PresentPrivacyPolicy(LEGOSDKLegalLanguages aLanguage)
	{
		Present("Privacy Policy", aLanguage);
	}

	public void PresentCookiePolicy(LEGOSDKLegalLanguages aLanguage)
	{
		Present("Cookie Policy", aLanguage);
	}

	private void Present(string aPage, LEGOSDKLegalLanguages aLanguage)
	{
		Debug.Log("Legal page: " + aPage + " in " + aLanguage);
	}
}
