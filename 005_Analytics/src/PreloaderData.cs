/*
 * Component listing bundle names and RData entries for a preload step, with virtual hooks that
 * subclasses override to supply their own lists or load and unload coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class PreloaderData : MonoBehaviour
{
    public List<string> m_BundleToOpen = new List<string>();
    public List<RData> m_DataToLoad = new List<RData>();

    public virtual List<RData> GetRDataToLoad()
    {
        return m_DataToLoad;
    }

    public virtual List<string> GetBundleToOpen()
    {
        return m_BundleToOpen;
    }

    public virtual Coroutine PreLoad()
    {
        // The base PreLoad_Internal ends at once, so without an override the returned coroutine
        // does no work.
        return this.StartCoroutineAdvanced(PreLoad_Internal());
    }

    protected virtual IEnumerator PreLoad_Internal()
    {
        yield break;
    }

    public virtual Coroutine UnLoad()
    {
        return this.StartCoroutineAdvanced(UnLoad_Internal());
    }

    protected virtual IEnumerator UnLoad_Internal()
    {
        yield break;
    }
}
