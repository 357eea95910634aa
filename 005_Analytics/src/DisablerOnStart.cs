/*
 * Deactivates each GameObject in the list once, in Start. A null list is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisablerOnStart : MonoBehaviour
{
    public List<GameObject> m_GOToDisable;

    void Start()
    {
        if (m_GOToDisable != null)
        {
            foreach (var go in m_GOToDisable)
            {
                go.SetActive(false);
            }
        }
    }
}
