/*
 * Holds per-battlefield MatCap texture, ramp texture and intensity settings as a Unity asset. On
 * enable it copies the serialized list into a dictionary, so each getter can look up a battlefield
 * type directly; a type with no entry gives null textures and 0 intensity.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatCapConfigSO : ScriptableObject
{
    [System.Serializable]
    public class MatCapConfig
    {
        public EBattleFieldType m_BattlefieldType;
        public Texture2D m_MatCap;
        public Texture2D m_Ramp;
        public float m_MatCapIntensity;
    }

    public List<MatCapConfig> m_Config = new List<MatCapConfig>();
    public Texture2D m_CutsceneRamp;

    private Dictionary<EBattleFieldType, MatCapConfig> m_Dict;

    private void OnEnable()
    {
        m_Dict = new Dictionary<EBattleFieldType, MatCapConfig>(m_Config.Count);
        foreach(MatCapConfig config in m_Config)
        {
            // The dictionary is rebuilt on each enable from m_Config; a repeated m_BattlefieldType
            // makes Add throw an ArgumentException.
            m_Dict.Add(config.m_BattlefieldType, config);
        }
    }

    private void OnDisable()
    {
        m_Dict.Clear();
        m_Dict = null;
    }

    public Texture2D GetMatCapTexture(EBattleFieldType aBattlefieldType)
    {
        return m_Dict.ContainsKey(aBattlefieldType) ? m_Dict[aBattlefieldType].m_MatCap : null;
    }
    public Texture2D GetRampTexture(EBattleFieldType aBattlefieldType)
    {
        return m_Dict.ContainsKey(aBattlefieldType) ? m_Dict[aBattlefieldType].m_Ramp : null;
    }

    public float GetMatCapIntensity(EBattleFieldType aBattlefieldType)
    {
        // An unlisted battlefield type yields 0 intensity rather than throwing.
        return m_Dict.ContainsKey(aBattlefieldType) ? m_Dict[aBattlefieldType].m_MatCapIntensity : 0f;
    }
}
