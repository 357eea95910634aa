// Stand-in for the analytics wrapper's FlurryAndroid bridge to the native Android library (kept in
// this assembly, beside the wrapper's enums it takes and returns): nothing is sent, each call is
// printed with its arguments. Events count as recorded once a session has started.
using System.Collections.Generic;

namespace Analytics
{
    public static class FlurryAndroid
    {
        private static string s_ApiKey;
        private static bool s_SessionStarted;

        public static void Init(string apiKey)
        {
            s_ApiKey = apiKey;
            Print("Init(" + apiKey + ")");
        }

        public static void OnStartSession()
        {
            s_SessionStarted = s_ApiKey != null;
            Print("OnStartSession()");
        }

        public static void SetVersionName(string versionName)
        {
            Print("SetVersionName(" + versionName + ")");
        }

        public static void SetLogLevel(LogLevel level)
        {
            Print("SetLogLevel(" + level + ")");
        }

        public static EventRecordStatus LogEvent(string eventName)
        {
            Print("LogEvent(" + eventName + ")");
            return Status();
        }

        public static EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            Print("LogEvent(" + eventName + ", " + Format(parameters) + ")");
            return Status();
        }

        public static EventRecordStatus LogEvent(string eventName, bool timed)
        {
            Print("LogEvent(" + eventName + ", timed " + timed + ")");
            return Status();
        }

        public static EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
        {
            Print("LogEvent(" + eventName + ", " + Format(parameters) + ", timed " + timed + ")");
            return Status();
        }

        public static void EndTimedEvent(string eventName)
        {
            Print("EndTimedEvent(" + eventName + ")");
        }

        public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
        {
            Print("EndTimedEvent(" + eventName + ", " + Format(parameters) + ")");
        }

        public static void OnError(string errorId, string message, string errorClass)
        {
            Print("OnError(" + errorId + ", " + message + ", " + errorClass + ")");
        }

        public static void SetUserId(string userId)
        {
            Print("SetUserId(" + userId + ")");
        }

        public static void SetAge(int age)
        {
            Print("SetAge(" + age + ")");
        }

        public static void SetGender(byte gender)
        {
            Print("SetGender(" + gender + ")");
        }

        public static void Dispose()
        {
            s_SessionStarted = false;
            Print("Dispose()");
        }

        /// <summary>
        /// Status is only ever Recorded or Failed, depending solely on whether a session has
        /// started; the native Flurry library can also refuse an event for exceeding its limits on
        /// events or parameters, which this stub never checks.
        /// </summary>
        private static EventRecordStatus Status()
        {
            return s_SessionStarted ? EventRecordStatus.Recorded : EventRecordStatus.Failed;
        }

        private static string Format(Dictionary<string, string> parameters)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
            return "{" + string.Join(", ", pairs) + "}";
        }

        /// <summary>
        /// Printed at log level, not error level: Flurry forwards logged errors back to OnError.
        /// </summary>
        private static void Print(string aCall)
        {
            UnityEngine.Debug.Log("FlurryAndroid." + aCall);
        }
    }
}
