using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BelmeZa
{
    /// <summary>
    /// The kinds of pool. There is one: the default pool, which grows when it runs out.
    /// </summary>
    public enum PoolOption
    {
        Default,
    }

    public sealed class EPoolType
    {
        public static readonly EPoolType DefaultPool = new EPoolType(BelmeZa.PoolOption.Default);

        public readonly PoolOption PoolOption;

        private EPoolType(PoolOption aOption)
        {
            PoolOption = aOption;
        }
    }

    /// <summary>
    /// Named groups of prefab pools. Idle instances wait, inactive, under the manager's object.
    /// </summary>
    public class PoolManager : MonoSingleton<PoolManager>
    {
        private readonly Dictionary<string, PoolGroup> m_Groups = new Dictionary<string, PoolGroup>();

        /// <summary>
        /// The group of that name, made empty the first time.
        /// </summary>
        public PoolGroup GetPoolGroup(string aName)
        {
            PoolGroup lGroup;
            if (!m_Groups.TryGetValue(aName, out lGroup))
            {
                lGroup = new PoolGroup(this);
                m_Groups.Add(aName, lGroup);
            }
            return lGroup;
        }
    }

    /// <summary>
    /// Pools of instances of RData prefabs. A pool's prefab is loaded, and its buffer of instances
    /// made, by Load; an empty pool makes a new instance when asked for one.
    /// </summary>
    public class PoolGroup
    {
        private class Pool
        {
            public RData m_Data;
            public int m_Buffer;
            public GameObject m_Prefab;
            public readonly Stack<GameObject> m_Idle = new Stack<GameObject>();
        }

        private readonly PoolManager m_Manager;
        private readonly Dictionary<RData, Pool> m_Pools = new Dictionary<RData, Pool>();
        private readonly Dictionary<GameObject, Pool> m_Instances = new Dictionary<GameObject, Pool>();

        public PoolGroup(PoolManager aManager)
        {
            m_Manager = aManager;
        }

        /// <summary>
        /// True when every pool of the group has its prefab loaded.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                foreach (Pool lPool in m_Pools.Values)
                {
                    if (lPool.m_Prefab == null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool HasPool(RData aData)
        {
            return m_Pools.ContainsKey(aData);
        }

        /// <summary>
        /// A pool of aData's instances keeping aBuffer idle ones once loaded. aOption can only be the
        /// default kind.
        /// </summary>
        public void AddPool(RData aData, int aBuffer, PoolOption aOption = PoolOption.Default)
        {
            m_Pools[aData] = new Pool { m_Data = aData, m_Buffer = aBuffer };
        }

        /// <summary>
        /// Destroys the pool's idle instances and lets its prefab go; instances in use are destroyed
        /// when released.
        /// </summary>
        public void RemovePool(RData aData)
        {
            Pool lPool;
            if (m_Pools.TryGetValue(aData, out lPool))
            {
                Unload(lPool);
                m_Pools.Remove(aData);
            }
        }

        public void RemoveAllPools()
        {
            foreach (RData lData in new List<RData>(m_Pools.Keys))
            {
                RemovePool(lData);
            }
        }

        /// <summary>
        /// Destroys the idle instances and lets the prefabs go; the pools stay, to be loaded again.
        /// </summary>
        public void Clear()
        {
            foreach (Pool lPool in m_Pools.Values)
            {
                Unload(lPool);
            }
        }

        /// <summary>
        /// Loads the prefabs not loaded yet, over frames, makes their buffers, then calls aOnLoaded.
        /// </summary>
        public void Load(Action<PoolGroup> aOnLoaded)
        {
            m_Manager.StartCoroutine(LoadRoutine(aOnLoaded));
        }

        private IEnumerator LoadRoutine(Action<PoolGroup> aOnLoaded)
        {
            foreach (Pool lPool in new List<Pool>(m_Pools.Values))
            {
                if (lPool.m_Prefab == null)
                {
                    yield return lPool.m_Data.Load();
                    LoadPrefab(lPool);
                }
            }
            if (aOnLoaded != null)
            {
                aOnLoaded(this);
            }
        }

        public GameObject GetInstance(RData aData, Transform aParent)
        {
            Pool lPool;
            if (!m_Pools.TryGetValue(aData, out lPool))
            {
                AddPool(aData, 0);
                lPool = m_Pools[aData];
            }
            if (lPool.m_Prefab == null)
            {
                LoadPrefab(lPool);
            }
            GameObject lInstance = lPool.m_Idle.Count > 0 ? lPool.m_Idle.Pop() : NewInstance(lPool);
            m_Instances[lInstance] = lPool;
            lInstance.transform.SetParent(aParent != null ? aParent : m_Manager.transform, false);
            lInstance.SetActive(true);
            return lInstance;
        }

        public GameObject GetInstance(RData aData, Vector3 aPosition, Quaternion aRotation, Transform aParent)
        {
            GameObject lInstance = GetInstance(aData, aParent);
            lInstance.transform.position = aPosition;
            lInstance.transform.rotation = aRotation;
            return lInstance;
        }

        /// <summary>
        /// Puts an instance back in its pool, inactive; one this group did not give is destroyed.
        /// </summary>
        public void ReleaseInstance(GameObject aInstance)
        {
            Pool lPool;
            if (m_Instances.TryGetValue(aInstance, out lPool) && m_Pools.ContainsValue(lPool) && lPool.m_Prefab != null)
            {
                Park(aInstance);
                lPool.m_Idle.Push(aInstance);
            }
            else
            {
                Object.Destroy(aInstance);
            }
            m_Instances.Remove(aInstance);
        }

        private void LoadPrefab(Pool aPool)
        {
            aPool.m_Prefab = aPool.m_Data.target as GameObject;
            while (aPool.m_Prefab != null && aPool.m_Idle.Count < aPool.m_Buffer)
            {
                GameObject lInstance = NewInstance(aPool);
                Park(lInstance);
                aPool.m_Idle.Push(lInstance);
            }
        }

        private GameObject NewInstance(Pool aPool)
        {
            return (GameObject)Object.Instantiate(aPool.m_Prefab, m_Manager.transform);
        }

        private void Park(GameObject aInstance)
        {
            aInstance.SetActive(false);
            aInstance.transform.SetParent(m_Manager.transform, false);
        }

        private void Unload(Pool aPool)
        {
            foreach (GameObject lInstance in aPool.m_Idle)
            {
                Object.Destroy(lInstance);
            }
            aPool.m_Idle.Clear();
            aPool.m_Prefab = null;
            aPool.m_Data.Dispose();
        }
    }
}
