/*
 * Serializable data for hits per difficulty and for effects: an FxData names a pooled or unpooled
 * prefab and anchors its position and rotation.
 */
using UnityEngine;
using BelmeZa;

[System.Serializable]
public class HitDataPerDifficulty
{
	public HitData			m_HitData;
	/// <summary>
	/// Three damage values, one per difficulty, all zero until set.
	/// </summary>
	public int[]			m_DamagePerDifficulty = new int[3] { 0, 0, 0 };
}

public class FxData : ScriptableObject
{
	public enum ETarget
	{
		Self,
		Opponent,
		Override,
	}
	[System.Serializable]
	public class Anchor
	{
		public ETarget Target;
		public EAnchorType AnchorType;
		public Vector3 Override;
	}

	public string Name;
	public PoolUtil.EPoolGroup Poolgroup;
	public RData PrefabWhenPooled;
	public GameObject PrefabWhenNotPooled;
	public Anchor Position;
	public Anchor Rotation;
	public bool IsChildOfPositionAnchor;
}
