// Stand-in for the audio plug-in's AudioController: each sound-bank object carries one, with its
// categories (volume, paused) and the audio items in them. Nothing is heard: a play is printed and
// the item counts as playing for its length.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudioItem
{
	public string Name;
	public float Length = 1f;
	public bool Loop;
}

[System.Serializable]
public class AudioCategory
{
	public string Name;
	public float Volume = 1f;
	public List<AudioItem> AudioItems = new List<AudioItem>();
	public bool IsPaused { get; set; }
}

public class AudioController : MonoBehaviour
{
	private class PlayingItem
	{
		public AudioItem m_Item;
		public AudioCategory m_Category;
		public AudioController m_Bank;
		public float m_EndTime;
		public float m_PausedAt;
	}

	private static readonly List<AudioController> s_Banks = new List<AudioController>();
	private static readonly List<PlayingItem> s_Playing = new List<PlayingItem>();
	private static string s_Music;

	/// <summary>
	/// Volume of the whole bank.
	/// </summary>
	public float Volume = 1f;
	public List<AudioCategory> AudioCategories = new List<AudioCategory>();

	private void Awake()
	{
		s_Banks.Add(this);
	}

	private void OnDestroy()
	{
		s_Banks.Remove(this);
		s_Playing.RemoveAll(p => p.m_Bank == this);
	}

	/// <summary>
	/// The first loaded bank's category of that name, or null.
	/// </summary>
	public static AudioCategory GetCategory(string aName)
	{
		foreach (AudioController bank in s_Banks)
		{
			AudioCategory category = bank.AudioCategories.Find(c => c.Name == aName);
			if (category != null)
			{
				return category;
			}
		}
		return null;
	}

	public static float GetCategoryVolume(string aName)
	{
		AudioCategory category = GetCategory(aName);
		if (category == null)
		{
			Debug.LogWarning("AudioController: no category " + aName);
			return 0f;
		}
		return category.Volume;
	}

	/// <summary>
	/// Sets the category of that name in every loaded bank.
	/// </summary>
	public static void SetCategoryVolume(string aName, float aVolume)
	{
		ForEachCategory(aName, c => c.Volume = aVolume);
	}

	public static void PauseCategory(string aName, float aFadeOut = 0f)
	{
		Debug.Log("AudioController: pause category " + aName);
		ForEachCategory(aName, c => c.IsPaused = true);
		foreach (PlayingItem playing in s_Playing)
		{
			if (playing.m_Category.Name == aName && playing.m_PausedAt < 0f)
			{
				playing.m_PausedAt = Time.realtimeSinceStartup;
			}
		}
	}

	public static void UnpauseCategory(string aName, float aFadeIn = 0f)
	{
		Debug.Log("AudioController: unpause category " + aName);
		ForEachCategory(aName, c => c.IsPaused = false);
		foreach (PlayingItem playing in s_Playing)
		{
			if (playing.m_Category.Name == aName && playing.m_PausedAt >= 0f)
			{
				playing.m_EndTime += Time.realtimeSinceStartup - playing.m_PausedAt;
				playing.m_PausedAt = -1f;
			}
		}
	}

	public static void StopCategory(string aName, float aFadeOut = 0f)
	{
		Debug.Log("AudioController: stop category " + aName);
		s_Playing.RemoveAll(p => p.m_Category.Name == aName);
	}

	/// <summary>
	/// True while a play of that item has not run its length (a paused one still counts).
	/// </summary>
	public static bool IsPlaying(string aAudioID)
	{
		float now = Time.realtimeSinceStartup;
		s_Playing.RemoveAll(p => !p.m_Item.Loop && p.m_PausedAt < 0f && now >= p.m_EndTime);
		return s_Playing.Exists(p => p.m_Item.Name == aAudioID);
	}

	/// <summary>
	/// Plays an item of any loaded bank; returns false, with a warning, when none holds it.
	/// </summary>
	public static bool Play(string aAudioID, Vector3 aWorldPosition, Transform aParent, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
	{
		foreach (AudioController bank in s_Banks)
		{
			foreach (AudioCategory category in bank.AudioCategories)
			{
				AudioItem item = category.AudioItems.Find(i => i.Name == aAudioID);
				if (item != null)
				{
					float volume = aVolume * category.Volume * bank.Volume;
					Debug.Log("AudioController: play " + aAudioID + " (" + category.Name + ", volume " + volume + (item.Loop ? ", loop" : "") + ")");
					PlayingItem playing = new PlayingItem();
					playing.m_Item = item;
					playing.m_Category = category;
					playing.m_Bank = bank;
					playing.m_EndTime = Time.realtimeSinceStartup + aDelay + item.Length - aStartTime;
					playing.m_PausedAt = category.IsPaused ? Time.realtimeSinceStartup : -1f;
					s_Playing.Add(playing);
					return true;
				}
			}
		}
		Debug.LogWarning("AudioController: no audio item " + aAudioID);
		return false;
	}

	/// <summary>
	/// Plays a music item: any music playing before is stopped first.
	/// </summary>
	public static bool PlayMusic(string aAudioID, Vector3 aWorldPosition, Transform aParent, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
	{
		if (s_Music != null)
		{
			Stop(s_Music);
		}
		s_Music = aAudioID;
		return Play(aAudioID, aWorldPosition, aParent, aVolume, aDelay, aStartTime);
	}

	public static void Stop(string aAudioID, float aFadeOut = 0f)
	{
		if (s_Playing.RemoveAll(p => p.m_Item.Name == aAudioID) > 0)
		{
			Debug.Log("AudioController: stop " + aAudioID);
		}
	}

	private static void ForEachCategory(string aName, System.Action<AudioCategory> aAction)
	{
		foreach (AudioController bank in s_Banks)
		{
			foreach (AudioCategory category in bank.AudioCategories)
			{
				if (category.Name == aName)
				{
					aAction(category);
				}
			}
		}
	}
}
