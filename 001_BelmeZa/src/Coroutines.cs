using System.Collections;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// A coroutine that hands back a result: Value is the last object of type T that the routine
    /// yielded. Yield on coroutine, or on this object itself, to wait until the routine is done.
    /// </summary>
    public class Coroutine<T> : IEnumerator
    {
        public Coroutine coroutine { get; private set; }
        public T Value { get; private set; }
        private bool m_Done;

        internal void Start(MonoBehaviour aBehaviour, IEnumerator aRoutine)
        {
            coroutine = aBehaviour.StartCoroutine(Run(aRoutine));
        }

        private IEnumerator Run(IEnumerator aRoutine)
        {
            while (aRoutine.MoveNext())
            {
                object lCurrent = aRoutine.Current;
                if (lCurrent is T)
                {
                    Value = (T)lCurrent;
                }
                yield return lCurrent;
            }
            m_Done = true;
        }

        object IEnumerator.Current
        {
            get { return null; }
        }

        bool IEnumerator.MoveNext()
        {
            return !m_Done;
        }

        void IEnumerator.Reset()
        {
        }
    }

    public static class MultiRoutine
    {
        /// <summary>
        /// Waits, on aBehaviour, until every one of the running coroutines is done.
        /// </summary>
        public static Coroutine StartCoroutines(MonoBehaviour aBehaviour, Coroutine[] aRoutines)
        {
            return aBehaviour.StartCoroutine(WaitAll(aRoutines));
        }

        private static IEnumerator WaitAll(Coroutine[] aRoutines)
        {
            foreach (Coroutine lRoutine in aRoutines)
            {
                yield return lRoutine;
            }
        }
    }

    public static class CoroutineExtensions
    {
        public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour aBehaviour, IEnumerator aRoutine)
        {
            Coroutine<T> lCoroutine = new Coroutine<T>();
            lCoroutine.Start(aBehaviour, aRoutine);
            return lCoroutine;
        }

        /// <summary>
        /// Runs the routine on the framework's own runner, kept across scene loads, so that it runs
        /// even for a behaviour that is not in the scene (a prefab's) or inactive, and survives a
        /// level load that it starts.
        /// </summary>
        public static Coroutine StartCoroutineAdvanced(this MonoBehaviour aBehaviour, IEnumerator aRoutine)
        {
            return CoroutineRunner.Instance.StartCoroutine(aRoutine);
        }
    }

    /// <summary>
    /// Runs the coroutines started with StartCoroutineAdvanced.
    /// </summary>
    public class CoroutineRunner : MonoSingleton<CoroutineRunner>
    {
    }
}
