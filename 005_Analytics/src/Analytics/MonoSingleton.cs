using System.Linq;
using UnityEngine;

namespace Analytics
{
    /// <summary>
    /// inherit from this class if your class is singleton mono behaviour.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// this value would be null if there's no any instance of T class in scene that we were trying to add.
        /// </summary>
        private static T s_Instance;
        /// <summary>
        /// The flag is static per closed generic type, so each T tracks its own. It is set when the
        /// live instance is destroyed and never cleared, so Instance stays null for the rest of the run.
        /// </summary>
        private static bool s_IsDestroyed;

        /// <summary>
        /// a property to retrieve the instance of this class that it's attached somewhere in the scene.
        /// if it's not instantiated yet, it finds in the current scene.
        /// if it's not found in the current scene, it creates a game object and attach this one to that game object. 
        /// </summary>
        public static T Instance
        {
            get
            {
                if (s_IsDestroyed)
                    return null;
                // Unity's overloaded == treats a destroyed object as null, so a destroyed
                // component triggers a new lookup.
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(T)) as T;

                    if (s_Instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        // Only an object created here is kept across scene loads. An instance
                        // found in the scene is not marked this way.
                        DontDestroyOnLoad(go);
                        s_Instance = go.AddComponent(typeof(T)) as T;
                    }
                }

                return s_Instance;
            }
        }

        /// <summary>
        /// True for the instance that Instance returns, false for any other copy of T.
        /// </summary>
        protected bool IsLiveInstance
        {
            get { return ReferenceEquals(s_Instance, this); }
        }

        protected virtual void OnDestroy()
        {
            // Another copy going leaves the live instance and the flag as they are.
            if (!IsLiveInstance)
                return;
            // This destroys the component only, and its GameObject remains.
            if (s_Instance)
                Destroy(s_Instance);
            s_Instance = null;
            s_IsDestroyed = true;
        }
    }
}
