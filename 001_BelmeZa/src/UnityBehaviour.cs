using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// MonoBehaviour base of the framework's components.
    /// </summary>
    public abstract class UnityBehaviour : MonoBehaviour
    {
        protected virtual void OnDestroy()
        {
        }
    }
}
