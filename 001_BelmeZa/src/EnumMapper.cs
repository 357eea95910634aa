/*
 * Keeps a ScriptableObject lookup from each value of enum type T to a U, stored as two parallel
 * serialized lists because Unity cannot serialize dictionaries. After deserialization, the lists
 * are synced with the current enum values and rebuilt into the dictionary the indexer reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Creates a mapping in form of a Dictionary between objects of type T and objects of type U.
    /// </summary>
    [Serializable]
    public abstract class  EnumMapper<T,U> : ScriptableObject, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Throws KeyNotFoundException for a key absent at the last deserialization.
        /// </summary>
        public U this[T aKey] => m_Mapping[aKey];

        /// <summary>
        /// m_SerializedT[i] maps to m_SerializedU[i], so both lists must stay equally long.
        /// </summary>
        [SerializeField]
        protected List<T> m_SerializedT      = new List<T>();
        [SerializeField]
        protected List<U> m_SerializedU      = new List<U>();

        private Dictionary<T, U> m_Mapping = new Dictionary<T, U>();

        public void OnAfterDeserialize()
        {
            // Syncing first keeps removed enum values out of the dictionary.
            UpdateFromEnum();

            m_Mapping = new Dictionary<T, U>(m_SerializedT.Count);
            for (var i = 0; i < m_SerializedT.Count; i++)
                m_Mapping.Add(m_SerializedT[i], m_SerializedU[i]);
        }

        void UpdateFromEnum()
        {
            var enumVals = Enum.GetValues(typeof(T));

            // Loops over a copy because matching entries are removed from m_SerializedT.
            var _serializedT = new List<T>(m_SerializedT);
            foreach(var sTVal in _serializedT)
            {
                bool isStillInEnumValues = false;
                foreach (var tVal in enumVals)
                {
                    if(tVal.Equals(sTVal))
                    {
                        isStillInEnumValues = true;
                        break;
                    }
                }

                if(!isStillInEnumValues)
                {
                    var index = m_SerializedT.IndexOf(sTVal);
                    m_SerializedT.RemoveAt(index);
                    m_SerializedU.RemoveAt(index);
                }
            }

            int counter = 0;
            // Missing values are inserted with a default U at their position in GetValues order.
            foreach (var tVal in enumVals)
            {
                if(!m_SerializedT.Contains((T) tVal))
                {
                    m_SerializedT.Insert(counter, (T) tVal);
                    m_SerializedU.Insert(counter, default);
                }
                counter++;
            }
        }

        public void OnBeforeSerialize()
        {           
        }
    }
}
