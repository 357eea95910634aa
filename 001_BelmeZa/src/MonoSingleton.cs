using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// One instance of T: the one already in the scene, or a new GameObject carrying T that is kept
    /// across scene loads. Init runs once, as soon as the instance is set.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T s_Instance;

        public static bool IsInstantiated
        {
            get { return s_Instance != null; }
        }

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    T lInstance = FindObjectOfType<T>();
                    if (lInstance == null)
                    {
                        lInstance = new GameObject(typeof(T).Name).AddComponent<T>();
                        DontDestroyOnLoad(lInstance.gameObject);
                    }
                    lInstance.Register();
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// The instance as it is held, without Unity's check for a destroyed object; creates it
        /// like Instance when there is none.
        /// </summary>
        public static T InstanceQuick
        {
            get { return ReferenceEquals(s_Instance, null) ? Instance : s_Instance; }
        }

        protected virtual void Awake()
        {
            Register();
        }

        private void Register()
        {
            if (s_Instance == null)
            {
                s_Instance = (T)this;
                Init();
            }
        }

        protected virtual void Init()
        {
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(s_Instance, this))
            {
                s_Instance = null;
            }
        }
    }
}
