/*
 * Keeps one GameObject per EAnchorType, filled by RegisterAnchor components during Awake and read
 * through GetAnchor; the first registration for a type wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnchorHandler : MonoBehaviour
{
    private Dictionary<EAnchorType, GameObject> m_AnchorDict;
   
    void Awake()
    {
        m_AnchorDict = new Dictionary<EAnchorType, GameObject>();
    }

    public void RegisterAnchor(EAnchorType aType, GameObject aGameObject)
    {
        if (m_AnchorDict.ContainsKey(aType))
        {
            return;
        }

        m_AnchorDict.Add(aType, aGameObject);
    }

    public GameObject GetAnchor(EAnchorType aType)
    {
        GameObject anchor;
        // Leaves anchor null when no object was registered for that type.
        m_AnchorDict.TryGetValue(aType, out anchor);

        return anchor;
    }
}
