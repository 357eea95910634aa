// Stand-in for the Unity engine's Application, PlayerPrefs and Debug: paths and flags set by the host, log to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Debug sends each message through Application.Log, which prints it to standard output and
	/// raises logMessageReceived; PlayerPrefs keeps one JSON file under EngineHost.DataPath, read
	/// on first use.
	/// </summary>
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	// The one language the host reports, with Unity's value.
	public enum SystemLanguage
	{
		English = 10
	}

	public class UnityException : Exception
	{
		public UnityException(string aMessage) : base(aMessage)
		{
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string aCondition, string aStackTrace, LogType aType);

		internal static string s_LoadedLevelName = "";

		public static event LogCallback logMessageReceived;

		public static string persistentDataPath
		{
			get { return EngineHost.DataPath; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isWebPlayer
		{
			get { return false; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static void Quit()
		{
			// Only raises a flag that EngineHost.Run checks; unlike Unity, the player does not
			// close.
			EngineHost.QuitRequested = true;
		}

		public static AsyncOperation LoadLevelAsync(string aName)
		{
			return SceneManagement.SceneManager.LoadSceneAsync(aName);
		}

		internal static void Log(LogType aType, string aMessage, string aStackTrace)
		{
			// A disabled logger drops the message: nothing is printed and no listener hears of it.
			if (!Debug.unityLogger.logEnabled)
			{
				return;
			}
			Console.WriteLine(aType == LogType.Log ? aMessage : aType == LogType.Exception ? aMessage + "\n" + aStackTrace : aType + ": " + aMessage);
			logMessageReceived?.Invoke(aMessage, aStackTrace, aType);
		}
	}

	public class Logger
	{
		public bool logEnabled { get; set; } = true;
	}

	public static class Debug
	{
		public static readonly Logger unityLogger = new Logger();

		public static bool isDebugBuild
		{
			get { return EngineHost.IsDebugBuild; }
		}

		public static void Log(object aMessage)
		{
			Application.Log(LogType.Log, aMessage?.ToString() ?? "Null", "");
		}

		public static void LogWarning(object aMessage)
		{
			Application.Log(LogType.Warning, aMessage?.ToString() ?? "Null", "");
		}

		public static void LogError(object aMessage)
		{
			Application.Log(LogType.Error, aMessage?.ToString() ?? "Null", Environment.StackTrace);
		}

		public static void LogError(object aMessage, Object aContext)
		{
			LogError(aMessage);
		}

		public static void LogException(Exception aException)
		{
			Application.Log(LogType.Exception, aException.GetType().Name + ": " + aException.Message, aException.StackTrace ?? "");
		}

		public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor, float aDuration, bool aDepthTest)
		{
		}

		public static void DrawRay(Vector3 aStart, Vector3 aDirection, Color aColor, float aDuration, bool aDepthTest)
		{
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, JsonElement> s_Values;

		static string FilePath
		{
			get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				}
				return s_Values;
			}
		}

		static void Set(string aKey, object aValue)
		{
			Values[aKey] = JsonSerializer.SerializeToElement(aValue);
		}

		public static int GetInt(string aKey, int aDefault = 0)
		{
			JsonElement value;
			return Values.TryGetValue(aKey, out value) && value.ValueKind == JsonValueKind.Number ? (int)value.GetDouble() : aDefault;
		}

		public static string GetString(string aKey, string aDefault = "")
		{
			JsonElement value;
			return Values.TryGetValue(aKey, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : aDefault;
		}

		public static void SetInt(string aKey, int aValue)
		{
			Set(aKey, aValue);
		}

		public static void SetString(string aKey, string aValue)
		{
			Set(aKey, aValue);
		}

		public static void Save()
		{
			// Unlike Unity, which also writes PlayerPrefs on quit, only this call stores values;
			// EngineHost.Reset drops any values not saved.
			Directory.CreateDirectory(EngineHost.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
