using UnityEngine;

/// <summary>
/// Marks a reward receiver; RewardPhysics flies rewards toward its m_Target object.
/// </summary>
public class RewardReceiverMagnet : MonoBehaviour
{
    public GameObject m_Target;
}
