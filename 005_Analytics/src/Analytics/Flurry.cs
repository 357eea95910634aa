/*
 * Sends game analytics to Flurry through the FlurryAndroid plugin, as a scene singleton reached
 * through MonoSingleton<Flurry>.Instance. The game-facing methods build event names and string
 * parameter dictionaries and pass them to the thin LogEvent, BeginLogEvent and EndLogEvent
 * wrappers at the end of the class. For timed activities a Begin call is later closed by an End
 * call under the same event name. A float field keeps the start time so the End call can also send
 * a "Duration" parameter. InitFlurry must run first to set the log level and open the session, and
 * Awake hooks Unity's log stream so that logged errors and exceptions are reported to Flurry.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Analytics
{
    /// <summary>
    /// Deriving from MonoSingleton&lt;Flurry&gt; makes the shared copy reachable as Instance and
    /// lets OnDestroy check IsLiveInstance.
    /// </summary>
    public sealed class Flurry : MonoSingleton<Flurry>, IAnalytics
    {
        /// <summary>
        /// Unity serializes these public key fields, so values set in the inspector replace these
        /// initializers; InitFlurry picks the debug pair or the release pair.
        /// </summary>
        public string m_AndroidKeyDebug = "YOUR_ANDROID_DEBUG_API_KEY"; 
        public string m_AndroidKeyRelease = "YOUR_ANDROID_RELEASE_API_KEY";
        public string m_IOSKeyDebug = "YOUR_IOS_DEBUG_API_KEY";
        public string m_IOSKeyRelease = "YOUR_IOS_RELEASE_API_KEY";
        /// <summary>
        /// mLevelTime, mComicsTime and mUpgradeTime hold Time.realtimeSinceStartup readings taken
        /// by the matching Start methods; each Stop or Complete method subtracts from its field and
        /// then resets it to 0.
        /// </summary>
        private float mLevelTime;
        private float mBattleTime;
        private float mComicsTime;
        private float mUpgradeTime;

        /// <summary>
        /// Goes through Instance, so a call after the live instance is destroyed dereferences null
        /// and throws; the log level is set before the session starts.
        /// </summary>
        public void InitFlurry()
        {
            MonoSingleton<Flurry>.Instance.SetLogLevel(LogLevel.All);

            // Debug.isDebugBuild is true in the editor and in development builds, so those
            // sessions report under the debug keys.
            if (Debug.isDebugBuild)
            {	/// debug key
                MonoSingleton<Flurry>.Instance.StartSession(m_IOSKeyDebug, m_AndroidKeyDebug);
            }

            else
            {	/// release key
                MonoSingleton<Flurry>.Instance.StartSession(m_IOSKeyRelease, m_AndroidKeyRelease);
            }
        }

        public void LogStartApplication()
        {
            MonoSingleton<Flurry>.Instance.LogEvent("StartApplication");
        }

        public void LogHighestBattleFieldCompleted(int aMaxBattlefield)
        {
            // The number is sent as a string because Flurry parameters are a string-to-string
            // dictionary.
            var lParam = new Dictionary<string, string> { { "HighestBattlefield", aMaxBattlefield.ToString() } };
            MonoSingleton<Flurry>.Instance.LogEvent("HighestBattleFieldCompleted", lParam);
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY : Highest battlefield " + aMaxBattlefield);
            }
        }

        public void LogNumberStar(int aNumberStars)
        {
            var lParam = new Dictionary<string, string> { { "Stars", aNumberStars.ToString() } };
            MonoSingleton<Flurry>.Instance.LogEvent("NumbersStars", lParam);
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY : Numbers of stars " + aNumberStars);
            }
        }

        public void LogTotalCrystal(int aTotalCrystal)
        {
            var lParam = new Dictionary<string, string> { { "Crystal", aTotalCrystal.ToString() } };
            MonoSingleton<Flurry>.Instance.LogEvent("TotalCrystal", lParam);
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY : Total of crystal " + aTotalCrystal);
            }
        }

        public void LogUnspentCrystal(int aUnspentCrystal)
        {
            var lParam = new Dictionary<string, string> { { "Crystal", aUnspentCrystal.ToString() } };
            MonoSingleton<Flurry>.Instance.LogEvent("UnspentCrystal", lParam);
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY : Unspent crystal " + aUnspentCrystal);
            }
        }

        public void LogFlowEvent(EScreen aScreen)
        {
            // The screen's enum name becomes part of the event name, so each screen shows up as
            // its own event rather than as a parameter value.
            LogEvent("Screen : " + aScreen);
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY : Arrive to screen " + aScreen);
            }
        }

        public void LogStartLevel(int aLevel)
        {
            // Two events start here: a plain "StartLevel N" and a timed "TimeLevel N".
            // LogCompleteLevel closes the timed one only when it is given the same level number.
            LogEvent("StartLevel " + aLevel);

            // realtimeSinceStartup keeps counting while the game is paused or time-scaled, so the
            // reported duration is wall-clock time.
            mLevelTime = UnityEngine.Time.realtimeSinceStartup;

            BeginLogEvent("TimeLevel " + aLevel);
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY : Start Level " + aLevel);
            }
        }

        /// <summary>
        /// Turns the two flags of LogCompleteLevel into the "State" parameter text through
        /// ToString.
        /// </summary>
        enum EResults
        {
            Win,
            Lose,
            Cancel,
        };

        public void LogCompleteLevel(int aLevel, bool aCancel, bool aWin)
        {
            var lParam = new Dictionary<string, string>();

            // Cancel takes precedence over the win flag: aCancel true with aWin true reports
            // Cancel, and both false reports Lose.
            EResults lResult = (aCancel) ? EResults.Cancel : (aWin) ? EResults.Win : EResults.Lose;
            lParam.Add("State", lResult.ToString());
            LogEvent("CompleteLevel " + aLevel, lParam);

            // split event
            {
                lParam = new Dictionary<string, string>();

                // Example: a level started at 12.5 s and completed at 40 s gives 27.5. Without a
                // prior LogStartLevel, mLevelTime is 0, so the value is the whole time since
                // startup.
                float lSpentTime = Time.realtimeSinceStartup - mLevelTime;
                mLevelTime = 0;

                // float.ToString uses the current culture, so the decimal separator follows the
                // device settings.
                lParam.Add("Duration", lSpentTime.ToString());
                EndLogEvent("TimeLevel " + aLevel, lParam);
            }

            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY : End Level " + aLevel + " Result " + lResult);
            }
        }

        public void LogStartFight(int aLevel, int aFight)
        {
        }

        public void LogCompleteFight(int aLevel, int aFight, bool aCancel, bool aWin)
        {
        }

        public void LogReachTutorial(ETutorialStep aStep)
        {
            LogEvent("Tutorial " + aStep.ToString());
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY Tutorial " + aStep);
            }
        }

        public void LogTutorialBlock(bool aSuccess)
        {
            var lParam = new Dictionary<string, string> { { "Success", aSuccess.ToString() } };
            LogEvent("Tutorial_Block", lParam);
        }

        public void LogQTE(QTE_Type aType, bool aSuccess)
        {
            var lParam = new Dictionary<string, string> { { "Success", aSuccess.ToString() } };
            string lEvent = "QTE " + aType;
            LogEvent(lEvent, lParam);
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY " + lEvent + " Success : " + aSuccess);
            }
        }

        public void LogBoostUnityQTE(QTE_Type aType, int aNumberCircle)
        {
            // Uses the same "QTE <type>" event name as LogQTE, so the two are told apart only by
            // their parameter key.
            var lParam = new Dictionary<string, string> { { "Number of circle", aNumberCircle.ToString() } };
            string lEvent = "QTE " + aType;
            LogEvent(lEvent, lParam);
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY " + lEvent + " Number of circles : " + aNumberCircle);
            }
        }

        public void LogStartUpgradeMenu()
        {
            // Start and Stop share the "TimeUpgrade" name; a second Start before Stop overwrites
            // the stored start time, so the duration counts from the latest Start.
            mUpgradeTime = Time.realtimeSinceStartup;

            BeginLogEvent("TimeUpgrade");
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY Start Upgrade");
            }
        }

        public void LogStopUpgradeMenu()
        {
            var lParam = new Dictionary<string, string>();

            float lSpentTime = Time.realtimeSinceStartup - mUpgradeTime;
            mUpgradeTime = 0;

            lParam.Add("Duration", lSpentTime.ToString());
            EndLogEvent("TimeUpgrade", lParam);
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY Stop Upgrade");
            }
        }

        public void LogViewComics(string aComics)
        {
            LogEvent("ViewComic : " + aComics);
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY : ViewComic " + aComics);
            }
        }

        public void LogStartComics()
        {
            // Same pairing as the upgrade menu, under "TimeComics"; LogStopComics measures from
            // the most recent start.
            mComicsTime = Time.realtimeSinceStartup;

            BeginLogEvent("TimeComics");
            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY Start Comics");
            }
        }

        public void LogStopComics()
        {
            var lParam = new Dictionary<string, string>();

            float lSpentTime = Time.realtimeSinceStartup - mComicsTime;
            mComicsTime = 0;

            lParam.Add("Duration", lSpentTime.ToString());
            EndLogEvent("TimeComics", lParam);

            if (Debug.isDebugBuild)
            {
                Debug.Log("FLURRY Stop Comics");
            }
        }


        public void LogToaChoosed(List<ETOA> aToas)
        {
            // Logs one event per entry: an empty list logs nothing, duplicates are logged twice,
            // and a null list throws at the foreach.
            foreach (var toa in aToas)
            {
                LogEvent("Toa : " + toa);
                if (Debug.isDebugBuild)
                {
                    Debug.Log("FLURRY Toa : " + toa);
                }
            }
        }

        void Awake()
        {
            // Every copy of the component subscribes, extra copies included; OnDestroy removes the
            // handler so that a destroyed object is no longer called.
            Application.logMessageReceived += ErrorHandler;
        }

        protected override void OnDestroy()
        {
            // Unsubscribes before the base class clears the singleton, mirroring the subscription
            // made in Awake.
            Application.logMessageReceived -= ErrorHandler;
            // Only the live instance disposes the plugin, before the base clears the singleton.
            // After this, Instance returns null.
            if (IsLiveInstance)
                FlurryAndroid.Dispose();
            base.OnDestroy();
        }

        /// <summary>
        /// The Debug.Log calls in this class are LogType.Log, so this filter keeps them from being
        /// reported back to Flurry as errors.
        /// </summary>
        void ErrorHandler(string condition, string stackTrace, LogType type)
        {
            // only handle logged errors and exceptions
            if (type != LogType.Error && type != LogType.Exception)
                return;

            // Passing this makes the reported target name "Flurry".
            LogError("Uncaught Unity Exception", condition, this);
        }

        public void StartSession(string apiKeyIOS, string apiKeyAndroid)
        {
            // Init receives the Android key before OnStartSession opens the session.
            FlurryAndroid.Init(apiKeyAndroid);
            FlurryAndroid.OnStartSession();
        }

        public void LogAppVersion(string version)
        {
            FlurryAndroid.SetVersionName(version);
        }

        public void SetLogLevel(LogLevel level)
        {
            FlurryAndroid.SetLogLevel(level);
        }

        /// <summary>
        /// These wrappers forward to FlurryAndroid and return its EventRecordStatus; none of the
        /// callers in this class read it.
        /// </summary>
        public EventRecordStatus LogEvent(string eventName)
        {
            return FlurryAndroid.LogEvent(eventName);
        }

        public EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            return FlurryAndroid.LogEvent(eventName, parameters);
        }

        public EventRecordStatus LogEvent(string eventName, bool timed)
        {
            return FlurryAndroid.LogEvent(eventName, timed);
        }

        /// <summary>
        /// A timed event is the plain LogEvent with timed set to true; it stays open until
        /// EndLogEvent is called with the identical name.
        /// </summary>
        public EventRecordStatus BeginLogEvent(string eventName)
        {
            return FlurryAndroid.LogEvent(eventName, true);
        }

        public EventRecordStatus BeginLogEvent(string eventName, Dictionary<string, string> parameters)
        {
            return FlurryAndroid.LogEvent(eventName, parameters, true);
        }

        public void EndLogEvent(string eventName)
        {
            FlurryAndroid.EndTimedEvent(eventName);
        }

        public void EndLogEvent(string eventName, Dictionary<string, string> parameters)
        {
            // The Stop and Complete methods attach their "Duration" value through this overload.
            FlurryAndroid.EndTimedEvent(eventName, parameters);
        }

        public void LogError(string errorID, string message, object target)
        {
            // Only the target's type name is sent, and a null target throws before the plugin is
            // called.
            FlurryAndroid.OnError(errorID, message, target.GetType().Name);
        }

        public void LogUserID(string userID)
        {
            FlurryAndroid.SetUserId(userID);
        }

        public void LogUserAge(int age)
        {
            FlurryAndroid.SetAge(age);
        }

        public void LogUserGender(UserGender gender)
        {
            FlurryAndroid.SetGender((byte)(gender == UserGender.Male ? 1 : gender == UserGender.Female ? 0 : -1));
        }
    }
}
