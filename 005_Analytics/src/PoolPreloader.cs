/*
 * Adds and loads the prefab pools configured in the Pools list, and unloads them again. Each
 * preload entry point either takes a completion callback or returns a Coroutine for the caller to
 * yield on. Loading runs one group at a time: PreloadMultipleInternal waits on PreloadInternal for
 * each group. PreloadInternal registers the group's prefabs with PoolUtil, then polls once per
 * frame until PoolUtil.Load reports completion. Unloading runs synchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BelmeZa;

public class PoolPreloader : MonoBehaviour 
{
	[System.Serializable]
	public class PoolToLoad
	{
		/// <summary>
		/// Default pool group for entries newly added in the inspector.
		/// </summary>
		public PoolUtil.EPoolGroup Poolgroup		= PoolUtil.EPoolGroup.FX_Generic;
		public List<RData> Pool						= new List<RData>();
	}

	public List<PoolToLoad>	Pools;

	public void PreloadAll(Action aCallback)
	{
		StartCoroutine(PreloadAllInternal(aCallback));
	}

	/// <summary>
	/// The overloads without a callback return the Coroutine, so a caller can yield until loading
	/// finishes.
	/// </summary>
	public Coroutine PreloadAll() { return StartCoroutine(PreloadAllInternal(null)); }

	public void PreloadMultiple(List<PoolUtil.EPoolGroup> aPoolgroups, Action aCallback)
	{
		StartCoroutine(PreloadMultipleInternal(aPoolgroups, aCallback));
	}

	public Coroutine PreloadMultiple(List<PoolUtil.EPoolGroup> aPoolgroups) { return StartCoroutine(PreloadMultipleInternal(aPoolgroups, null)); }


	public void Preload(PoolUtil.EPoolGroup aPoolgroup, Action<PoolUtil.EPoolGroup> aCallback)
	{
		StartCoroutine(PreloadInternal(aPoolgroup, aCallback));
	}

	public Coroutine Preload(PoolUtil.EPoolGroup aPoolgroup) { return StartCoroutine(PreloadInternal(aPoolgroup, null)); }

	private IEnumerator PreloadAllInternal(Action aCallback)
	{
		List<PoolUtil.EPoolGroup> poolgroups = new List<PoolUtil.EPoolGroup>();

		Pools.ForEach(a => poolgroups.Add(a.Poolgroup));

		yield return StartCoroutine(PreloadMultipleInternal(poolgroups, aCallback));
	}

	private IEnumerator PreloadMultipleInternal(List<PoolUtil.EPoolGroup> aPoolgroups, Action aCallback)
	{
		for(int i=0; i<aPoolgroups.Count; ++i)
		{
			// The nested yield finishes each group before starting the next. A group missing from
			// Pools logs an error and is skipped.
			yield return StartCoroutine(PreloadInternal(aPoolgroups[i], null));
		}

		// Runs once, after all groups, even if some of them were skipped.
		if(aCallback != null)
		{
			aCallback();
		}
	}

	private IEnumerator PreloadInternal(PoolUtil.EPoolGroup aPoolgroup, Action<PoolUtil.EPoolGroup> aCallback)
	{
		// Find returns the first entry for the group, so any later entry with the same group is
		// ignored.
		PoolToLoad load = Pools.Find(a => a.Poolgroup == aPoolgroup);
		
		if(load == null)
		{
		    Debug.LogError(aPoolgroup + " poolgroup doesn't exist in preloader.");
			yield break;
		}

		PoolUtil.AddPrefabs(aPoolgroup, Pools.Find(a => a.Poolgroup == aPoolgroup).Pool);
		
		bool loadingDone = false;
		// Set by PoolUtil's completion callback; the loop below polls this flag.
		Action<PoolUtil.EPoolGroup> onLoadDone = (group) => { loadingDone = true; };

		PoolUtil.Load(aPoolgroup, onLoadDone);
		
		while(!loadingDone)
		{
			yield return null;
		}
		
		if(aCallback != null)
		{
			aCallback(aPoolgroup);
		}
	}

	public void UnloadAll()
	{
		UnloadAllInternal(null);
	}

	private void UnloadAllInternal(Action aCallback)
	{
		List<PoolUtil.EPoolGroup> poolgroups = new List<PoolUtil.EPoolGroup>();
		Pools.ForEach(a => poolgroups.Add(a.Poolgroup));

		for(int i=0; i<poolgroups.Count; ++i)
		{
			UnloadInternal(poolgroups[i], null);
		}

		if(aCallback != null)
		{
			aCallback();
		}
	}

	private void UnloadInternal(PoolUtil.EPoolGroup aPoolgroup, Action<PoolUtil.EPoolGroup> aCallback)
	{
		// Reverses PreloadInternal: the group is unloaded first, then its prefabs are removed.
		PoolUtil.Unload(aPoolgroup);
		PoolUtil.RemovePrefabs(aPoolgroup);

		if(aCallback != null)
		{
			aCallback(aPoolgroup);
		}
	}
}
