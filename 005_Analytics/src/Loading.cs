/*
 * Loading screen that starts work once its intro animation finishes. It loads the resources listed
 * by a "SceneLoading" preloader prefab named after the next screen, then disposes the resources
 * listed for the previous screen, and ends after at least five seconds.
 */
using System.Collections;
using BelmeZa;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : UIScreenLoading
{
	public int m_LoadFrameLimit = 100;

	protected override void OnAnimationDoneCall(bool a_IsIntro)
	{
		base.OnAnimationDoneCall(a_IsIntro);
		if (a_IsIntro)
		{
			StartCoroutine(StartLoading());
		}
	}

	private IEnumerator StartLoading()
	{
		float time = Time.realtimeSinceStartup;

		RData preloader = new RData("SceneLoading", m_NextScreen.name, typeof(GameObject));
		if (!RData.IsNullOrEmpty(preloader))
		{
			yield return preloader.Load();
			PreloaderData pData = (preloader.target as GameObject).GetComponent<PreloaderData>();
			System.Collections.Generic.List<Coroutine> aThingsToLoad = new System.Collections.Generic.List<Coroutine>();
			foreach (RData data in pData.GetRDataToLoad())
			{
				aThingsToLoad.Add(data.Load());
				// Loads are started in batches: once more than m_LoadFrameLimit are pending (101
				// with the default of 100), they are awaited together before more are started.
				if (aThingsToLoad.Count > m_LoadFrameLimit)
				{
					yield return MultiRoutine.StartCoroutines(this, aThingsToLoad.ToArray());
					aThingsToLoad.Clear();
				}
			}
			yield return MultiRoutine.StartCoroutines(this, aThingsToLoad.ToArray());
			yield return pData.PreLoad();
			preloader.Dispose();
		}

		// Disposes each resource the previous screen's preloader lists, then runs its UnLoad step.
		RData unloader = new RData("SceneLoading", m_PreviousScreen.name, typeof(GameObject));
		if (!RData.IsNullOrEmpty(unloader))
		{
			yield return unloader.Load();
			PreloaderData pData = (unloader.target as GameObject).GetComponent<PreloaderData>();
			foreach (RData data in pData.GetRDataToLoad())
			{
				data.Dispose();
			}
			yield return pData.UnLoad();
			unloader.Dispose();
		}

		// Pads the screen out to five seconds: if loading took 1.5 s it waits 3.5 s, and if it
		// took five seconds or more it waits zero.
		yield return new WaitForSeconds(Mathf.Max(0f, 5f - (Time.realtimeSinceStartup - time)));

		EndLoading();
	}

	public override Coroutine StartIntro()
	{
		return base.StartIntro();
	}
}
