/*
 * Moves a spawned reward in two timed phases: first a bouncing fall under gravity onto a flat
 * floor, then a magnet pull that speeds up toward a target transform until the reward is
 * collected. SetInitialConfiguration supplies all tuning and the target, and must run before the
 * first Update, because the magnet branch reads the target. Update advances by
 * TimeScaleManager.UnscaledDeltaTimeWithPause, so the motion ignores the time scale but freezes
 * while the game is paused. The target follows the battle loader's OnToaChange event, subscribed
 * in Start and removed in OnDestroy.
 */
using UnityEngine;

public class RewardPhysics : MonoBehaviour
{
    private float m_TimeOfPhysics;
    private float m_GravityStrength;
    private Vector3 m_Velocity;
    private float m_FloorYPosition;
    private float m_Friction;
    private float m_YFriction;
    private Transform m_TargetAfterPhysics;
    private float m_MinimumReboundVelocity;
    private float m_MagnetVelocity;
    private float m_MagnetBaseAcceleration;
    /// <summary>
    /// Stored squared so the swallow test can use sqrMagnitude without a square root; a distance of
    /// 0.5 is kept as 0.25.
    /// </summary>
    private float m_SquaredMagnetSwallowDistance;
    /// <summary>
    /// Together with the next flag, records which side of the target along z the reward has been on
    /// during the magnet phase; both true means it has passed across the target.
    /// </summary>
    private bool m_DidMagnetizeToTheLeftOfToa;
    private bool m_DidMagnetizeToTheRightOfToa;
    private GameObject m_FXGO;

    void Start()
    {
        BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.OnToaChange += onToaChange;
    }

    void OnDestroy()
    {
        // Skips unsubscribing when the battle loader singleton no longer exists.
        if (BelmeZa.MonoSingleton<BattleLoaderTemp>.IsInstantiated)
        {
            BelmeZa.MonoSingleton<BattleLoaderTemp>.Instance.OnToaChange -= onToaChange;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_TimeOfPhysics > 0)
        {
            transform.position += m_Velocity * TimeScaleManager.UnscaledDeltaTimeWithPause;
            m_Velocity.y -= m_GravityStrength * TimeScaleManager.UnscaledDeltaTimeWithPause;

            if (transform.position.y < m_FloorYPosition)
            {
                Vector3 pos = transform.position;
                pos.y = m_FloorYPosition;
                transform.position = pos;
                // Reflects and damps the vertical speed: falling at -4 with m_YFriction 0.75
                // leaves +1.0 upward.
                m_Velocity.y *= -(1.0f - m_YFriction);

                // A rebound weaker than the minimum ends the bouncing: zero gravity and zero
                // velocity keep the reward resting on the floor until the timer runs out.
                if (m_Velocity.y < m_MinimumReboundVelocity)
                {
                    m_GravityStrength = 0.0f;
                    m_Velocity = Vector3.zero;
                }

                // Horizontal speed loses the m_Friction fraction only on floor contact, not every
                // frame.
                m_Velocity.x *= (1.0f - m_Friction);
                m_Velocity.z *= (1.0f - m_Friction);
            }

            m_TimeOfPhysics -= TimeScaleManager.UnscaledDeltaTimeWithPause;

            // On the frame the timer expires, the reward is aimed at the target at the base magnet
            // speed and both crossing flags start clear.
            if (m_TimeOfPhysics <= 0)
            {
                m_Velocity = getTowardToaVec3().normalized * m_MagnetVelocity;
                m_DidMagnetizeToTheLeftOfToa = false;
                m_DidMagnetizeToTheRightOfToa = false;
            }
        }
        else
        {
            // Moves with last frame's velocity, then raises the speed and re-aims, so the pull
            // keeps tracking a moving target.
            transform.position += m_Velocity * TimeScaleManager.UnscaledDeltaTimeWithPause;

            m_MagnetVelocity += m_MagnetBaseAcceleration * TimeScaleManager.UnscaledDeltaTimeWithPause;

            m_Velocity = getTowardToaVec3().normalized * m_MagnetVelocity;

            //letting the physics simulate  one pass accros y or x of the toa then remove it

            if (transform.position.z < m_TargetAfterPhysics.position.z)
            {
                m_DidMagnetizeToTheLeftOfToa = true;
            }
            else if (transform.position.z  > m_TargetAfterPhysics.position.z)
            {
                m_DidMagnetizeToTheRightOfToa = true;
            }

            // Collected when within swallow distance or after being on both sides of the target
            // along z, which catches a fast reward that steps past the radius within one frame.
            if (getTowardToaVec3().sqrMagnitude < m_SquaredMagnetSwallowDistance 
                || (m_DidMagnetizeToTheLeftOfToa && m_DidMagnetizeToTheRightOfToa))
            {
                BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESounds.CollectShard_InGame_SFX.ToString(), 1, 0, 0);
                m_FXGO.transform.position = m_TargetAfterPhysics.position;
                m_FXGO.SetActive(true);
                // Each child particle system is cleared before replaying so the effect restarts
                // from nothing.
                ParticleSystem[] allParticle = m_FXGO.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem a in allParticle)
                {
                    a.Clear();
                    a.Play();
                }
                // Deactivating the object stops its Update, ending this reward's motion.
                gameObject.SetActive(false);
            }
        }        
    }


    private Vector3 getTowardToaVec3()
    {
        return m_TargetAfterPhysics.position - transform.position;
    }

    /// <summary>
    /// Only the target's transform is kept, so the reward follows the target as it moves.
    /// </summary>
    public void SetInitialConfiguration(float aTimeOfPhysics, float aGravityStrength, Vector3 aInitialVelocity, float aFloorYPosition
        , float aFriction, float aYFriction, float aMinimumReboundVelocity, GameObject aTargetAfterPhysics, float aMagnetBaseVelocity
        , float aMagnetBaseAcceleration, float aMagnetSwallowDistance, GameObject aFXGO)
    {
        m_TimeOfPhysics = aTimeOfPhysics;
        m_GravityStrength = aGravityStrength;
        m_Velocity = aInitialVelocity;
        m_FloorYPosition = aFloorYPosition;
        m_Friction = aFriction;
        m_YFriction = aYFriction;
        m_MinimumReboundVelocity = aMinimumReboundVelocity;
        m_TargetAfterPhysics = aTargetAfterPhysics.transform;
        m_MagnetVelocity = aMagnetBaseVelocity;
        m_MagnetBaseAcceleration = aMagnetBaseAcceleration;
        m_SquaredMagnetSwallowDistance = aMagnetSwallowDistance * aMagnetSwallowDistance;
        m_FXGO = aFXGO;
    }

    void onToaChange(GameObject aNewToa, GameObject aOldToa)
    {
        // The new target object must carry a RewardReceiverMagnet; the reward switches to its
        // m_Target in whichever phase it is in.
        m_TargetAfterPhysics = aNewToa.GetComponent<RewardReceiverMagnet>().m_Target.transform;
    }
}
