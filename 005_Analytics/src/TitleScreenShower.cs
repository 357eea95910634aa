/*
 * Keeps m_GO inactive until an AtlasMakerCacheManager exists, then activates it.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;

public class TitleScreenShower : MonoBehaviour
{    
    public GameObject m_GO;

    void Start ()
    {
        StartCoroutine(waitForAtlasMakerThenShowScreen());
    }
    
    IEnumerator waitForAtlasMakerThenShowScreen()
    {
        while( !MonoSingleton<AtlasMakerCacheManager>.IsInstantiated )
        {
            // Re-checks once per frame until the singleton appears.
            yield return null;
        }

        m_GO.SetActive(true);        
    }

    /// <summary>
    /// Destroys the shown object first, then this shower.
    /// </summary>
    public void DestroyTitleScreenAndCompany()
    {
        m_GO.gameObject.Destroy();
        gameObject.Destroy();
    }
}
