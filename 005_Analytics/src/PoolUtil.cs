using System.Collections.Generic;
using System;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Extension helpers that reach a PoolManager group named after the EPoolGroup member.
/// </summary>
public static class PoolUtil
{
    /// <summary>
    /// The enum for different pool group is explicitly made here to have autocompletion in
    /// the inspector
    /// SHOULD NEVER EVER EVER CHANGE THIS BETWEEN VERSIONS OTHERWISE THIS WILL CAUSE A BIG MESS !!!!
    /// </summary>
    public enum EPoolGroup
    {
        /// <summary>
        /// Groups are looked up by member name, so renaming a member breaks the link to its pool
        /// group.
        /// </summary>
        NOT_POOLED,
        FX_Generic,
        FX_Tahu,
        FX_Lewa,
        FX_Pohatu,
        FX_Punchingbag,
        FX_Summoner,
        FX_Basher,
        FX_Grinder,
        FX_Umarak,
        FX_Kopaka,
        FX_Onua,
        FX_Gali,
        FX_UmarakDestroyer,
    }

    /// <summary>
    /// This de/loads all the RData inside the PoolGroup
    /// </summary>
    /// <param name="aPoolGroup">The PoolGroup wich contains the desired prefabs</param>
    /// <param name="aDataInfos">The RData list, all will be loaded, the pooling can of course be refined in the Pool System</param>
    /// <param name="aAmountBuffer">The amount of prefab in memory while nothing is loaded our used, this aim at preventing lag when a prefab is demanded but never used</param>
    static public void AddPrefabs(this EPoolGroup aPoolGroup, List<RData> aDataInfos, int aAmountBuffer = 10)
    {
        // Each RData is added at most once; existing pools keep their buffer size.
        aDataInfos.ForEach((a) => { AddPrefab(aPoolGroup, a, aAmountBuffer); });
    }

    static public void AddPrefab(this EPoolGroup aPoolGroup, RData aDataInfo, int aAmountBuffer = 10)
    {
        // Unlike RemovePrefabs and Unload, this does not check IsInstantiated.
        PoolGroup group = MonoSingleton<PoolManager>.Instance.GetPoolGroup(aPoolGroup.ToString());

        if (!group.HasPool(aDataInfo))
            group.AddPool(aDataInfo, aAmountBuffer, EPoolType.DefaultPool.PoolOption);
    }

    /// <summary>
    /// Self descriptive
    /// </summary>
    /// <param name="aPoolGroup">Any value from the Pool Group Enum</param>
    static public void RemovePrefabs(this EPoolGroup aPoolGroup)
    {
        // The check skips PoolManager work when no instance exists, so the call can run during
        // shutdown.
        if (MonoSingleton<PoolManager>.IsInstantiated)
        {
            PoolGroup group = MonoSingleton<PoolManager>.Instance.GetPoolGroup(aPoolGroup.ToString());
            group.RemoveAllPools();
        }
    }

    static public void RemovePrefab(this EPoolGroup aPoolGroup, RData aDataInfo)
    {
        PoolGroup group = MonoSingleton<PoolManager>.Instance.GetPoolGroup(aPoolGroup.ToString());
        if (group.HasPool(aDataInfo))
            group.RemovePool(aDataInfo);
    }

    /// <summary>
    /// Load all the prefabs inside the desired group
    /// </summary>
    /// <param aPoolGroup="EPoolGroup">The pool group you desire to load</param>
    /// <param name="aCallback">This callback function will be called once the prefabs are loaded into memory</param>
    static public void Load(this EPoolGroup aPoolGroup, Action<EPoolGroup> aCallbackWhenDone = null)
    {
        PoolGroup group = MonoSingleton<PoolManager>.Instance.GetPoolGroup(aPoolGroup.ToString());
        // With the group already loaded the callback runs synchronously before returning;
        // otherwise it runs when the group finishes loading.
        if (group.IsLoaded)
        {
            if (aCallbackWhenDone != null) aCallbackWhenDone(aPoolGroup);
            return;
        }

        Action<PoolGroup> callbackOnSceneLoadedDone = null;
        if (aCallbackWhenDone != null)
            callbackOnSceneLoadedDone = (loadedGroup) =>
            {
                aCallbackWhenDone(aPoolGroup);
            };

        group.Load(callbackOnSceneLoadedDone);
    }

    /// <summary>
    /// Unload prefabs for memory
    /// </summary>
    /// <param aPoolGroup="EPoolGroup">Any value from the Pool Group Enum</param>
    static public void Unload(this EPoolGroup aPoolGroup)
    {
        if (MonoSingleton<PoolManager>.IsInstantiated)
        {
            PoolGroup group = MonoSingleton<PoolManager>.Instance.GetPoolGroup(aPoolGroup.ToString());
            group.Clear();
        }
    }

    /// <summary>
    /// Here is a handy shoutout to the Pool Manager
    /// </summary>
    /// <param aPoolGroup="EPoolGroup">Any value from the Pool Group Enum</param>
    /// <param name="aDataInfo">The RData holding your prefab</param>
    /// <returns>Your prefab instance from the pool system</returns>
    static public GameObject GetPooledObject(this EPoolGroup aPoolGroup, RData aDataInfo)
    {
        PoolGroup group = MonoSingleton<PoolManager>.Instance.GetPoolGroup(aPoolGroup.ToString());
        // The null argument is passed on as the instance's parent.
        return group.GetInstance(aDataInfo, null);
    }

    static public void PoolObject(this EPoolGroup aPoolGroup, GameObject aGameObject)
    {
        PoolGroup group = MonoSingleton<PoolManager>.Instance.GetPoolGroup(aPoolGroup.ToString());
        group.ReleaseInstance(aGameObject);
    }

    /// <summary>
    /// Shamelessly poached from the clone method but with an end position and rotation
    /// </summary>
    /// <param aPoolGroup="EPoolGroup">Any value from the Pool Group Enum</param>
    /// <param name="aDataInfo">The RData holding your prefab</param>
    /// <param name="aPosition">A position at which to instantiate your prefab</param>
    /// <param name="aRotation">A rotation at which to ... well obviously</param>
    /// <param name="aParent">A direct parent to it, if not specified it will go straight to the pool manager</param>
    static public GameObject SpawnPooledObject(this EPoolGroup aPoolGroup, RData aDataInfo, Vector3 aPosition, Quaternion aRotation, Transform aParent = null)
    {
        PoolGroup group = MonoSingleton<PoolManager>.Instance.GetPoolGroup(aPoolGroup.ToString());
        return group.GetInstance(aDataInfo, aPosition, aRotation, aParent);
    }

    static public PoolPreloader Preloader
    {
        get
        {
            // Null when the PoolManager object has no PoolPreloader.
            return MonoSingleton<PoolManager>.Instance.GetComponent<PoolPreloader>();
        }
    }
}
