/*
 * Stores one ShakeData as a ScriptableObject asset so it can be passed around, for example through
 * animation events.
 */
using UnityEngine;

public class ShakeDataSO : ScriptableObject
{
    public ShakeData 		m_Data;
}
