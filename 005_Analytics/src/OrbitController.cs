/*
 * Spins the object about its Y axis, one full turn every m_OrbitalPeriodSec seconds.
 */
using UnityEngine;

public class OrbitController : MonoBehaviour
{
    public float m_OrbitalPeriodSec = 5;

    private Transform m_Transform;

    void Start()
    {
        m_Transform = transform;
    }
    
    void Update()
    {
        float speed = 360 * Time.deltaTime / m_OrbitalPeriodSec;
        m_Transform.Rotate(0, speed, 0);
    }
}
