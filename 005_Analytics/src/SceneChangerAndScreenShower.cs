/*
 * Inspector-configured component that can hide a screen, change scene and show a screen in one
 * call. With m_UseTransition set, the work is handed to TransitionManager: disabled options are
 * passed as null, and the hide runs as a post-hide action. Without it, the steps run at once in
 * order: hide, scene change, then show.
 */
using UnityEngine;
using System;
using BelmeZa;

public class SceneChangerAndScreenShower : MonoBehaviour
{
    public bool m_ChangeScene;
    public EScene m_Scene;

    public bool m_ShowScreen;
    public EScreen m_Screen;

	public bool m_HideScreen;
	public UIScreen m_ScreenToHide;

    public bool m_UseTransition = true;

	public bool m_GenerateInitInfoForTr;

    /// <summary>
    /// Only the transition path reads this flag; it has a setter but no getter.
    /// </summary>
    private bool m_EnforceManualLoading;

	public bool EnforceManualLoading
	{
        set
        {
            m_EnforceManualLoading = value;
        }
	}

	public void ChangeSceneAndShowScreen()
	{
		if(m_UseTransition)
		{
			 Action postHideAction = null;
			if (m_HideScreen)
            {
				postHideAction = () =>
				{
					ScreenManager.Instance.HideScreen(m_ScreenToHide);
				};
			}

			// A cleared m_ChangeScene or m_ShowScreen turns into a null argument, which lets the
			// transition skip that part.
			MonoSingleton<TransitionManager>.Instance.DoTransitionToSceneWithScreen(m_ChangeScene ? (EScene?)( m_Scene ) : null,
				m_ShowScreen ? (EScreen?) ( m_Screen ) : null, 
                postHideAction,
				null,
                m_EnforceManualLoading);
		}
        else
        {
            if( m_HideScreen )
            {
				ScreenManager.Instance.HideScreen( m_ScreenToHide );
            }

			if (m_ChangeScene)
            {
                // As in SceneChanger, a non-empty target loads the empty scene first without a
                // transition.
                if( m_Scene != EScene.EmptyScene )
                {
	    			ScreenManager.Instance.ChangeLevelWithoutTransition( ESceneMap.Value[ EScene.EmptyScene ]);
                }

                ScreenManager.Instance.ChangeLevel( ESceneMap.Value[ m_Scene ] );
			}

            if( m_ShowScreen )
            {
				// The screen prefab and its layer both come from the EScreenMap entry for
				// m_Screen.
				ScreenManager.Instance.ShowScreen( EScreenMap.Value[ m_Screen ].m_Screen,  EScreenMap.Value[ m_Screen].m_Layer );
            }
        }
	}
}
