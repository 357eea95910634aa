using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BelmeZa
{
    public static class Extensions
    {
        /// <summary>
        /// True for null, and for a destroyed UnityEngine object, also when held as an interface or object.
        /// </summary>
        public static bool IsNull(this object aObject)
        {
            Object lUnityObject = aObject as Object;
            return aObject == null || (!ReferenceEquals(lUnityObject, null) && lUnityObject == null);
        }

        public static bool IsNotNull(this object aObject)
        {
            return !aObject.IsNull();
        }

        /// <summary>
        /// Invokes the action unless it is null.
        /// </summary>
        public static void SafeInvoke<T>(this Action<T> aAction, T aArgument)
        {
            if (aAction != null)
            {
                aAction(aArgument);
            }
        }

        /// <summary>
        /// Object.Destroy as an instance call.
        /// </summary>
        public static void Destroy(this Object aObject)
        {
            Object.Destroy(aObject);
        }

        /// <summary>
        /// Moves aChild under aParent, keeping its world position when aWorldPositionStays.
        /// </summary>
        public static void ChangeParent(this GameObject aChild, GameObject aParent, bool aWorldPositionStays)
        {
            aChild.transform.SetParent(aParent.transform, aWorldPositionStays);
        }
    }

    /// <summary>
    /// An event that needs no creation: +=, -=, Invoke (which does nothing without listeners) and Clear.
    /// </summary>
    public struct AllalorEvent<T1, T2>
    {
        private Action<T1, T2> m_Action;

        public static AllalorEvent<T1, T2> operator +(AllalorEvent<T1, T2> aEvent, Action<T1, T2> aAction)
        {
            aEvent.m_Action += aAction;
            return aEvent;
        }

        public static AllalorEvent<T1, T2> operator -(AllalorEvent<T1, T2> aEvent, Action<T1, T2> aAction)
        {
            aEvent.m_Action -= aAction;
            return aEvent;
        }

        public void Invoke(T1 aArgument1, T2 aArgument2)
        {
            if (m_Action != null)
            {
                m_Action(aArgument1, aArgument2);
            }
        }

        public void Clear()
        {
            m_Action = null;
        }
    }
}
