namespace BelmeZa
{
    /// <summary>
    /// Stands where a removed component used to be and warns, with Message, that it must be replaced.
    /// </summary>
    public abstract class ObsoleteComponent : UnityBehaviour
    {
        public abstract string Message { get; }

        protected virtual void Awake()
        {
            UnityEngine.Debug.LogWarning(GetType().Name + " on " + name + " is obsolete: " + Message);
        }
    }
}
