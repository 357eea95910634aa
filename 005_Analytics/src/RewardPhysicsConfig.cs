/*
 * Serializable tuning defaults for a reward burst; most fields match SetInitialConfiguration's
 * parameters on RewardPhysics, where the friction values are fractions of speed removed per
 * bounce.
 */
using UnityEngine;

[System.Serializable]
public class RewardPhysicsConfig
{
    public float m_Radius = 0.5f;
    public float m_TimeOfPhysics = 3.0f;
    public float m_GravityStrength = 5.0f;
    public float m_InitialVelocity = 3.0f;
    public float m_FloorYPosition = 1.0f;
    public float m_Friction = 0.4f;
    public float m_YFriction = 0.75f;
    public float m_Angle = -30;
    public float m_MinimumVelocityRebound = 0.2f;
    public float m_MagnetBaseVelocity = 12.0f;
    public float m_MagnetAcceleration = 5.0f;
    public float m_MagnetSwallowDistance = 0.5f;
}
