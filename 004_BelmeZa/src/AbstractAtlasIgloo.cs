using System.Collections.Generic;
using UnityEngine;


namespace BelmeZa
{
    [System.Serializable]
    public abstract class AbstractAtlasIgloo<T> : ScriptableObject, IAtlasIgloo, ISerializationCallbackReceiver
    {
        [SerializeField]
        public List<T> m_Resolutions = new List<T>();           /// Atlas Resolutions

        [SerializeField]
        public List<RData> m_AtlasDatas = new List<RData>();   /// Atlas Files

        /// <summary>
        /// Not saved by Unity; built from the two lists in OnAfterDeserialize and Rebuild, pairing
        /// the resolution and the atlas at the same index.
        /// </summary>
        public Dictionary<T, RData> m_AtlasByRes;               ///[Non-Serialized by Unity] Map of &lt;Resolution, AtlasData&gt;

        public RData this[T aKey]
        {
            get
            {
                // Throws KeyNotFoundException for a missing key and, unlike GetEntry, does not
                // rebuild a null map first.
                return m_AtlasByRes[aKey];
            }
        }

        /// <summary>
        /// Returns Atlas Entry based on provided enumIndex
        /// </summary>
        /// <param name="aEnumIndex">Index of the enum class</param>
        /// <returns>Atlas Entry containing RData information if exist. Null otherwise.</returns>
        public RData GetEntry(int aEnumIndex)
        {
            if (m_AtlasByRes.IsNull())
            {
                Rebuild();
            }

            // Boxing then unboxing only succeeds when T is int or an enum whose underlying type is
            // int; any other T throws InvalidCastException.
            return !m_AtlasByRes.IsNotNull() || !m_AtlasByRes.ContainsKey((T)(object)aEnumIndex) ? null : m_AtlasByRes[(T)(object)aEnumIndex];
        }

        /// <summary>
        /// Returns Atlas Data based on provided enumIndex
        /// </summary>
        /// <param name="aEnumIndex">Index of the enum class</param>
        /// <returns>AtlasData if exists. Null otherwise.</returns>
        public AtlasData GetAtlasData(int aEnumIndex)
        {
            var lAtlasEntry = GetEntry(aEnumIndex);
            return lAtlasEntry.IsNull() ? null : (AtlasData)lAtlasEntry.target;
        }

        /// <summary>
        /// Constructors the Atlas Data. Set up the map between sprite and resolution
        /// </summary>
        public void OnAfterDeserialize()
        {
            // Extra items in the longer list are ignored. A resolution listed twice makes Add
            // throw ArgumentException.
            var lNumEntries = Mathf.Min(m_Resolutions.Count, m_AtlasDatas.Count);
            m_AtlasByRes = new Dictionary<T, RData>(lNumEntries);
            for (var i = 0; i < lNumEntries; ++i)
            {
                m_AtlasByRes.Add(m_Resolutions[i], m_AtlasDatas[i]);
            }
        }

        /// <summary>
        /// Rebuild list from Atlas Data
        /// </summary>
        public void Rebuild()
        {
            var lNumEntries = Mathf.Min(m_Resolutions.Count, m_AtlasDatas.Count);
            m_AtlasByRes = new Dictionary<T, RData>(lNumEntries);
            for (var i = 0; i < lNumEntries; ++i)
            {
                m_AtlasByRes.Add(m_Resolutions[i], m_AtlasDatas[i]);
            }
        }

        /// <summary>
        /// Returns a copy, so changes made by the caller do not alter the serialized list.
        /// </summary>
        public List<RData> AllAtlasRData { get { return new List<RData>(m_AtlasDatas); } }

        /// <summary>
        /// Required for unity implementation
        /// </summary>
        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Name of the atlas asset
        /// </summary>
        string IAtlasIgloo.name { get { return name; } }
    }
}
