using System;
using System.Collections;
using System.IO;
using OptimizedSerialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BelmeZa
{
    /// <summary>
    /// A reference to an asset by GUID. Its path, name and type come from the RDataDictionary (or from
    /// the constructor); the asset itself is loaded through the registered IDataLoader.
    /// </summary>
    [Serializable]
    public class RData : IEquatable<RData>, IOptzSerializable
    {
        [SerializeField]
        private string m_GUID = string.Empty;

        [NonSerialized] private string m_Path;
        [NonSerialized] private string m_Name;
        [NonSerialized] private Type m_Type;
        [NonSerialized] private Object m_Target;

        public RData()
        {
        }

        public RData(string aGUID)
        {
            m_GUID = aGUID ?? string.Empty;
        }

        /// <summary>
        /// The asset aName of type aType in the Resources folder aPath. The GUID is the one the
        /// RDataDictionary holds for it, empty when it holds none.
        /// </summary>
        public RData(string aPath, string aName, Type aType)
        {
            m_Path = aPath;
            m_Name = aName;
            m_Type = aType;
            m_GUID = global::RDataDictionary.FindGUID(aPath, aName, aType) ?? string.Empty;
        }

        public string GUID
        {
            get { return m_GUID; }
        }

        public string path
        {
            get { ReadInfos(); return m_Path; }
        }

        public string name
        {
            get { ReadInfos(); return m_Name; }
        }

        public Type type
        {
            get { ReadInfos(); return m_Type; }
        }

        /// <summary>
        /// The name Resources.Load takes: "path/name".
        /// </summary>
        public string ResourcesName
        {
            get { return string.IsNullOrEmpty(path) ? name : path + "/" + name; }
        }

        public string AssetBundleName
        {
            get { return name; }
        }

        /// <summary>
        /// The asset, loaded now (synchronously) unless a Load() or an earlier access already did:
        /// through the registered loader, or straight from Resources while none is registered.
        /// </summary>
        public Object target
        {
            get
            {
                if (m_Target == null)
                {
                    IDataLoader lLoader = Data.Loader;
                    m_Target = lLoader != null ? lLoader.GetResources(this) : Resources.Load(ResourcesName, type);
                }
                return m_Target;
            }
        }

        /// <summary>
        /// Loads the asset over frames; target holds it once the returned coroutine is done.
        /// Returns null (nothing to wait for) when it is already loaded, or when no loader is
        /// registered, in which case it is loaded from Resources at once.
        /// </summary>
        public Coroutine Load()
        {
            IDataLoader lLoader = Data.Loader;
            if (m_Target != null || lLoader == null)
            {
                m_Target = target;
                return null;
            }
            return lLoader.GetInstance().StartCoroutine(LoadRoutine(lLoader));
        }

        private IEnumerator LoadRoutine(IDataLoader aLoader)
        {
            Coroutine<Object> lLoad = aLoader.GetInstance().StartCoroutine<Object>(aLoader.LoadResources(this));
            yield return lLoad.coroutine;
            m_Target = lLoad.Value;
        }

        /// <summary>
        /// Drops the loaded asset; the next target or Load() loads it again.
        /// </summary>
        public void Dispose()
        {
            m_Target = null;
        }

        public static bool IsNullOrEmpty(RData aData)
        {
            return aData == null || string.IsNullOrEmpty(aData.m_GUID);
        }

        private void ReadInfos()
        {
            if (m_Type == null && m_Name == null)
            {
                global::RDataValue lValue = global::RDataDictionary.GetValue(m_GUID);
                if (lValue != null)
                {
                    m_Path = lValue.m_Path;
                    m_Name = lValue.m_Name;
                    m_Type = lValue.m_Type;
                }
            }
        }

        // RData without a GUID compare by their Resources name.
        private string Key
        {
            get { return string.IsNullOrEmpty(m_GUID) ? ResourcesName : m_GUID; }
        }

        public bool Equals(RData aOther)
        {
            return aOther != null && aOther.Key == Key;
        }

        public override bool Equals(object aOther)
        {
            return Equals(aOther as RData);
        }

        public override int GetHashCode()
        {
            return Key == null ? 0 : Key.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("RData({0} {1})", m_GUID, ResourcesName);
        }

        /// <summary>
        /// Written with its path, name and type, so that a read RData can be put back in the
        /// RDataDictionary.
        /// </summary>
        public void Write(BinaryWriter aWriter)
        {
            aWriter.Write(m_GUID);
            aWriter.Write(path ?? string.Empty);
            aWriter.Write(name ?? string.Empty);
            aWriter.Write(type == null ? string.Empty : type.FullName);
        }

        public void Read(BinaryReader aReader)
        {
            m_GUID = aReader.ReadString();
            m_Path = aReader.ReadString();
            m_Name = aReader.ReadString();
            m_Type = global::RDataDictionary.FindType(aReader.ReadString());
            m_Target = null;
        }
    }

    /// <summary>
    /// An RData paired with an enum value (a Unity-serializable pair once closed by a subclass).
    /// </summary>
    [Serializable]
    public class RDataAndEnum<T>
    {
        public RData m_RData;
        public T m_Enum;
    }
}
