/*
 * Changes level through the empty scene, and logs an error on every use.
 */
using UnityEngine;
using BelmeZa;

public class SceneChanger : MonoBehaviour
{
    public EScene m_Scene;

	public void ChangeScene()
	{
        Debug.LogError("This should be replaced by SceneChangerAndScreenShower");

		// Unless the target is itself the empty scene, that scene is loaded first without a
		// transition, then the target loads.
		if( m_Scene != EScene.EmptyScene )
		{
			ScreenManager.Instance.ChangeLevelWithoutTransition( ESceneMap.Value[ EScene.EmptyScene ]);
		}

		ScreenManager.Instance.ChangeLevel( ESceneMap.Value[ m_Scene ] );
		
	}
}
