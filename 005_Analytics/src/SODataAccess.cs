/*
 * Loads and caches one ScriptableObject instance per type T, found through an RData built from a
 * GUID.
 */
using UnityEngine;
using BelmeZa;

public abstract class SODataAccess<T> : ScriptableObject where T : ScriptableObject
{
    private static RData m_Rdata;
    private static T m_Instance;

    /// <summary>
    /// Static fields are separate for each closed generic type. The GUID is only read on the first
    /// load, and a target that isn't a T throws a UnityException naming its path.
    /// </summary>
    protected static T GetInstance(string aGUID)
    {
        if (m_Instance == null)
        {
            if (RData.IsNullOrEmpty(m_Rdata))
                m_Rdata = new RData(aGUID);

            m_Instance = m_Rdata.target as T;
            if (m_Instance == null)
                throw new UnityException("SODataAcess:: Error loading data at path: " + m_Rdata.path + "/" + m_Rdata.name);
        }
        return m_Instance;
    }
}
