/*
 * Asset for one attack: QTE window timing, QTE type and parameters, whether it can be blocked, its
 * hits, and the attacks that may follow it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackData : ScriptableObject
{
	public AttackID id_Attack;
	public float WindowDuration;
	public float WindowTimeScale;

    public bool m_IsBlockable = true;
    public QTE_Type QTE_ForThisAttack;

    public BaseQTEParams QTE_Params = new BaseQTEParams();
    
    public List<HitData> Hits = new List<HitData>();

    public List<AttackData> NextAttackOptions = new List<AttackData>();
}
