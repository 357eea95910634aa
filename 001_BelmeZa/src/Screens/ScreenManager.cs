using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace BelmeZa
{
    /// <summary>
    /// Shows screens: a screen is a prefab with a UIScreen, loaded from its RData and instantiated
    /// under the object of its layer (layers are drawn in enum order), then given its init info
    /// before its Start. Screens hang under this manager, so they outlive level loads until hidden;
    /// hiding destroys them. Levels load one after the other, in call order.
    /// </summary>
    [AllalorManager]
    public class ScreenManager : MonoSingleton<ScreenManager>
    {
        public enum Layer
        {
            Background,
            Default,
            Popup,
            Overlay
        }

        /// <summary>
        /// A UIScreenLoading prefab that covers ChangeLevel from the Overlay layer; without it ChangeLevel shows nothing.
        /// </summary>
        public RData m_LoadingScreen;

        private class OpenScreen
        {
            public RData m_Data;
            public Layer m_Layer;
            public UIScreen m_Screen;
        }

        private static InternalLogWrapper s_Log;
        private readonly List<OpenScreen> m_OpenScreens = new List<OpenScreen>();
        private Transform[] m_LayerRoots;
        private RData m_CurrentLevel;
        private int m_NextLevelTicket;
        private int m_LevelTicket;

        protected override void Init()
        {
            s_Log = global::Debug.GetInternalLogger(typeof(ScreenManager));
            string[] lLayers = Enum.GetNames(typeof(Layer));
            m_LayerRoots = new Transform[lLayers.Length];
            for (int i = 0; i < lLayers.Length; ++i)
            {
                m_LayerRoots[i] = new GameObject(lLayers[i]).transform;
                m_LayerRoots[i].SetParent(transform, false);
            }
        }

        #region Screens

        /// <summary>
        /// Shows the screen, then hides every other screen of its layer.
        /// </summary>
        public Coroutine ChangeScreen(RData aScreen, Layer aLayer = Layer.Default, Action<UIScreen> aCallback = null)
        {
            return ChangeScreen(aScreen, null, aCallback, aLayer);
        }

        public Coroutine ChangeScreen(RData aScreen, object aInitInfo, Action<UIScreen> aCallback = null, Layer aLayer = Layer.Default)
        {
            return StartCoroutine(ShowScreen_Internal(aScreen, aInitInfo, aCallback, aLayer, true));
        }

        public Coroutine ShowScreen(RData aScreen, Layer aLayer)
        {
            return ShowScreen(aScreen, null, null, aLayer);
        }

        public Coroutine ShowScreen(RData aScreen, object aInitInfo, Layer aLayer = Layer.Default)
        {
            return ShowScreen(aScreen, aInitInfo, null, aLayer);
        }

        public Coroutine ShowScreen(RData aScreen, Action<UIScreen> aCallback, Layer aLayer = Layer.Default)
        {
            return ShowScreen(aScreen, null, aCallback, aLayer);
        }

        /// <summary>
        /// The coroutine ends once the screen is instantiated and aCallback has been given it.
        /// </summary>
        public Coroutine ShowScreen(RData aScreen, object aInitInfo, Action<UIScreen> aCallback, Layer aLayer)
        {
            return StartCoroutine(ShowScreen_Internal(aScreen, aInitInfo, aCallback, aLayer, false));
        }

        /// <summary>
        /// Like ShowScreen; the coroutine's Value is the screen.
        /// </summary>
        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object aInitInfo = null, Layer aLayer = Layer.Default)
        {
            return this.StartCoroutine<UIScreen>(ShowAndGetScreen_Internal(aScreen, aInitInfo, aLayer));
        }

        /// <summary>
        /// A null screen is ignored.
        /// </summary>
        public void HideScreen(UIScreen aScreen)
        {
            if (aScreen == null)
            {
                return;
            }
            m_OpenScreens.RemoveAll(aOpen => aOpen.m_Screen == aScreen);
            Destroy(aScreen.gameObject);
        }

        /// <summary>
        /// Hides every open screen shown from aScreen; the coroutine ends once they are destroyed.
        /// </summary>
        public Coroutine HideScreen(RData aScreen)
        {
            return HideScreens(aOpen => aOpen.m_Data.Equals(aScreen));
        }

        public Coroutine HideScreen(RData aScreen, Layer aLayer)
        {
            return HideScreens(aOpen => aOpen.m_Layer == aLayer && aOpen.m_Data.Equals(aScreen));
        }

        private Coroutine HideScreens(Predicate<OpenScreen> aMatch)
        {
            HideOpenScreens(aMatch);
            // Destroy takes effect at the end of the frame.
            return StartCoroutine(WaitFrame());
        }

        private void HideOpenScreens(Predicate<OpenScreen> aMatch)
        {
            // Screens destroyed some other way are dropped here too.
            m_OpenScreens.RemoveAll(aOpen => aOpen.m_Screen == null);
            foreach (OpenScreen lOpen in m_OpenScreens.FindAll(aMatch))
            {
                HideScreen(lOpen.m_Screen);
            }
        }

        private IEnumerator WaitFrame()
        {
            yield return null;
        }

        private IEnumerator ShowScreen_Internal(RData aScreen, object aInitInfo, Action<UIScreen> aCallback, Layer aLayer, bool aHideOthers)
        {
            yield return aScreen.Load();

            GameObject lPrefab = aScreen.target as GameObject;
            UIScreen lScreen = lPrefab == null ? null : lPrefab.GetComponent<UIScreen>();
            if (lScreen == null)
            {
                s_Log.Error("ShowScreen -- " + aScreen + " is not a screen prefab.");
                yield break;
            }

            lScreen = ((GameObject)Instantiate(lPrefab)).GetComponent<UIScreen>();
            lScreen.transform.SetParent(m_LayerRoots[(int)aLayer], false);
            lScreen.InitInfos(aInitInfo);

            if (aHideOthers)
            {
                HideOpenScreens(aOpen => aOpen.m_Layer == aLayer);
            }
            m_OpenScreens.Add(new OpenScreen { m_Data = aScreen, m_Layer = aLayer, m_Screen = lScreen });

            if (aCallback != null)
            {
                aCallback(lScreen);
            }
        }

        private IEnumerator ShowAndGetScreen_Internal(RData aScreen, object aInitInfo, Layer aLayer)
        {
            UIScreen lScreen = null;
            yield return ShowScreen(aScreen, aInitInfo, aShown => lScreen = aShown, aLayer);
            yield return lScreen;
        }

        #endregion

        #region Levels

        /// <summary>
        /// Loads the level behind m_LoadingScreen when there is one: its intro plays, the level
        /// loads, and it is hidden once it has played its outro.
        /// </summary>
        public Coroutine ChangeLevel(RData aLevel)
        {
            if (RData.IsNullOrEmpty(m_LoadingScreen))
            {
                return ChangeLevelWithoutTransition(aLevel);
            }
            return StartCoroutine(ChangeLevel_Internal(aLevel));
        }

        public Coroutine ChangeLevelWithoutTransition(RData aLevel)
        {
            return StartCoroutine(LoadLevel_Internal(aLevel, m_NextLevelTicket++));
        }

        private IEnumerator ChangeLevel_Internal(RData aLevel)
        {
            UIScreenLoading lLoading = null;
            yield return ShowScreen(m_LoadingScreen, null, aShown => lLoading = aShown as UIScreenLoading, Layer.Overlay);
            if (lLoading == null)
            {
                yield return ChangeLevelWithoutTransition(aLevel);
                yield break;
            }

            lLoading.m_PreviousScreen = m_CurrentLevel ?? new RData(string.Empty, SceneManager.GetActiveScene().name, typeof(Object));
            lLoading.m_NextScreen = aLevel;
            yield return lLoading.StartIntro();
            yield return ChangeLevelWithoutTransition(aLevel);
            while (lLoading != null && !lLoading.IsOutroDone)
            {
                yield return null;
            }
            HideScreen(lLoading);
        }

        private IEnumerator LoadLevel_Internal(RData aLevel, int aTicket)
        {
            while (m_LevelTicket != aTicket)
            {
                yield return null;
            }
            m_CurrentLevel = aLevel;
            yield return Application.LoadLevelAsync(aLevel.name);
            ++m_LevelTicket;
        }

        #endregion
    }
}
