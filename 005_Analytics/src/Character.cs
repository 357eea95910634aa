/*
 * Declares the animator state tag names that code compares against the running state, such as
 * Block read by BlockHandler, and the Character component holding a fighter's anchor transform,
 * handler references, skinned mesh and player flag.
 */
using UnityEngine;

/// <summary>
/// Each value has to match the tag set on an animator state exactly for the tag checks to succeed.
/// </summary>
public sealed class AnimatorStateTag 
{
    public const string READY = "Ready";
    public const string HURT = "Hurt";
    public const string BLOCK = "Block";
    public const string MOVE = "Move";
    public const string HURTTOOUT = "HurtToOut";

    // melee
    public const string ATTACK = "Attack";

    public const string DODGE = "Dodge";
    public const string HURT_SUMMON = "HurtSummon";

    public const string WIN = "Win";
    public const string LOSS_IDLE = "Loss_Idle";
    public const string LOSS_OUT = "Loss_Out";

    public const string TUG_OF_WAR = "TugOfWar";
}

/// <summary>
/// Character: Base class holding all stats and logic about a fighter
/// </summary>
public class Character : MonoBehaviour
{
    public Transform m_AnchorPosition;

	public HurtHandler m_HurtHandler;
    public CounterHandler m_CounterHandler;
    public MotionCurvesHandler m_MotionCurveHandler;

    public AnchorHandler m_AnchorHandler;

    public UnityHandler m_UnityHandler;

    public SummonHandler m_SummonHandler;

    public SkinnedMeshRenderer m_SkinnedMeshRenderer;

    public bool IsPlayer;
}
