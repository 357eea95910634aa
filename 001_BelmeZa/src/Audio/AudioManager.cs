using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// A loaded sound bank: its RData, the category it was loaded into and the AudioController
    /// instance that holds its audio items.
    /// </summary>
    public class SoundBankInfo
    {
        public RData m_RData;
        public string m_Category;
        public AudioController m_Controller;
    }

    /// <summary>
    /// Loads sound banks and plays their audio items by name. A bank is a prefab with an
    /// AudioController, instantiated under this manager (so it is named "Bank(Clone)" and outlives
    /// level loads); its categories take the name of the category it is loaded into, which is what
    /// the category volume, pause and stop calls of AudioController act on. The sounds themselves
    /// go through AudioController.
    /// </summary>
    [AllalorManager]
    public class AudioManager : MonoSingleton<AudioManager>
    {
        private static InternalLogWrapper s_Log;
        private readonly List<SoundBankInfo> m_Banks = new List<SoundBankInfo>();

        protected override void Init()
        {
            s_Log = global::Debug.GetInternalLogger(typeof(AudioManager));
        }

        /// <summary>
        /// Loads each bank not loaded yet into the category named by its enum value; the coroutine
        /// ends once all are loaded.
        /// </summary>
        public Coroutine LoadSoundBanks<TEnum>(List<RDataAndEnum<TEnum>> aBanks)
        {
            return StartCoroutine(LoadSoundBanks_Internal(aBanks));
        }

        private IEnumerator LoadSoundBanks_Internal<TEnum>(List<RDataAndEnum<TEnum>> aBanks)
        {
            foreach (RDataAndEnum<TEnum> lBank in aBanks)
            {
                if (m_Banks.Exists(aInfo => aInfo.m_RData.Equals(lBank.m_RData)))
                {
                    continue;
                }
                yield return lBank.m_RData.Load();

                GameObject lPrefab = lBank.m_RData.target as GameObject;
                if (lPrefab == null || lPrefab.GetComponent<AudioController>() == null)
                {
                    s_Log.Error("LoadSoundBanks -- " + lBank.m_RData + " is not a sound bank.");
                    continue;
                }
                GameObject lObject = (GameObject)Instantiate(lPrefab);
                lObject.transform.SetParent(transform, false);

                SoundBankInfo lInfo = new SoundBankInfo();
                lInfo.m_RData = lBank.m_RData;
                lInfo.m_Category = lBank.m_Enum.ToString();
                lInfo.m_Controller = lObject.GetComponent<AudioController>();
                foreach (AudioCategory lCategory in lInfo.m_Controller.AudioCategories)
                {
                    lCategory.Name = lInfo.m_Category;
                }
                m_Banks.Add(lInfo);
                s_Log.Debug("LoadSoundBanks -- " + lPrefab.name + " loaded into " + lInfo.m_Category + ".");
            }
        }

        /// <summary>
        /// Destroys the bank's instance, which stops its sounds, and frees its asset.
        /// </summary>
        public void UnloadSoundBank(RData aBank)
        {
            SoundBankInfo lInfo = m_Banks.Find(aInfo => aInfo.m_RData.Equals(aBank));
            if (lInfo == null)
            {
                return;
            }
            m_Banks.Remove(lInfo);
            Destroy(lInfo.m_Controller.gameObject);
            aBank.Dispose();
        }

        public void PlaySound(string aSound)
        {
            PlaySound(aSound, Vector3.zero, transform);
        }

        public void PlaySound(string aSound, float aVolume, float aDelay, float aStartTime)
        {
            PlaySound(aSound, Vector3.zero, transform, aVolume, aDelay, aStartTime);
        }

        public void PlaySound(string aSound, Vector3 aPosition, Transform aParent, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
        {
            AudioController.Play(aSound, aPosition, aParent, aVolume, aDelay, aStartTime);
        }

        /// <summary>
        /// Plays aMusic in place of the music playing.
        /// </summary>
        public void PlayMusic(string aMusic, Vector3 aPosition, Transform aParent, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
        {
            AudioController.PlayMusic(aMusic, aPosition, aParent, aVolume, aDelay, aStartTime);
        }

        public void StopSound(string aSound)
        {
            AudioController.Stop(aSound);
        }
    }
}
