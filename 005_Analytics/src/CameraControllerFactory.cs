/*
 * Keeps one factory per scene that makes disabled copies of camera controller prefabs, looked up
 * either by prefab name or by prefab reference. Awake registers the first instance in the static
 * Instance property and builds the name dictionary from the inspector list. Any later instance
 * logs an error and destroys its own GameObject. Both CreateController overloads resolve a
 * template and pass it to CreateControllerInternal, which does the cloning.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraControllerFactory : MonoBehaviour
{

#region Public data
	public List<AbstractCameraController> m_CameraControllerPrefabs;
#endregion
	
#region Private data
	private Dictionary<string, AbstractCameraController> m_NameToControllerTemplate = new Dictionary<string, AbstractCameraController>();
#endregion

#region Constructor	
    private CameraControllerFactory()
    {
    }

    /// <summary>
    /// Set in Awake and cleared when that factory is destroyed. It is null until the first factory
    /// has woken up.
    /// </summary>
    public static CameraControllerFactory Instance { get; private set; }
#endregion

#region Private methods
    private void Init()
    {
		// Create dictionary of controller instances
		for (int i=0; i<m_CameraControllerPrefabs.Count; ++i)
		{
			// Prefabs that share a name overwrite each other, so the last one in the list wins the
			// name lookup.
			m_NameToControllerTemplate[m_CameraControllerPrefabs[i].name] = m_CameraControllerPrefabs[i];
		}
	}
#endregion

#region Unity methods
    private void OnDestroy()
    {
        // Only the registered instance clears Instance, so destroying a rejected duplicate leaves
        // the first factory in place.
        if (Instance == this)
            Instance = null;
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
        }
        else
        {
            Debug.LogError("Only one CameraControllerFactory should exist.");
            Destroy(gameObject);
        }
    }
#endregion

#region Public methods	
    public AbstractCameraController CreateController(string aControllerTemplateName)
    {
        // The dictionary indexer throws KeyNotFoundException for an unknown name instead of
        // returning null.
        AbstractCameraController template = m_NameToControllerTemplate[aControllerTemplateName];
		return CreateControllerInternal(template);
    }

    public AbstractCameraController CreateController(AbstractCameraController aControllerTemplate)
    {
    	// Find returns null when the reference is not in the list, and CreateControllerInternal
    	// then returns null as well.
    	AbstractCameraController controller = m_CameraControllerPrefabs.Find(x => (x == aControllerTemplate));
    	return CreateControllerInternal(controller);    	
    }
#endregion
    
#region Private methods
	private AbstractCameraController CreateControllerInternal(AbstractCameraController aTemplate)
	{
		if (aTemplate != null)
		{
		    GameObject controllerObject = Instantiate(aTemplate.gameObject) as GameObject;
		    // Make sure newly created controller is disabled...
		    controllerObject.SetActive(false);
		    // Renaming drops the "(Clone)" suffix Unity adds, so the copy carries the template's
		    // name.
		    controllerObject.name = aTemplate.name;
		    return controllerObject.GetComponent<AbstractCameraController>();
		}
		return null;    
	}
#endregion
}
