using System;
using UnityEngine;

/// <summary>
/// The framework's log façade. It stands where UnityEngine.Debug would in files that import
/// UnityEngine at the top, so it forwards the calls made to that class, and hands out named loggers.
/// </summary>
public static class Debug
{
    public static bool isDebugBuild
    {
        get { return UnityEngine.Debug.isDebugBuild; }
    }

    public static void Log(object aMessage)
    {
        UnityEngine.Debug.Log(aMessage);
    }

    public static void LogWarning(object aMessage)
    {
        UnityEngine.Debug.LogWarning(aMessage);
    }

    public static void LogError(object aMessage)
    {
        UnityEngine.Debug.LogError(aMessage);
    }

    public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor, float aDuration, bool aDepthTest)
    {
        UnityEngine.Debug.DrawLine(aStart, aEnd, aColor, aDuration, aDepthTest);
    }

    public static void DrawRay(Vector3 aStart, Vector3 aDirection, Color aColor, float aDuration, bool aDepthTest)
    {
        UnityEngine.Debug.DrawRay(aStart, aDirection, aColor, aDuration, aDepthTest);
    }

    public static LogWrapper GetLogger(Type aType)
    {
        return new LogWrapper(GenerateLoggerName(aType));
    }

    public static InternalLogWrapper GetInternalLogger(Type aType)
    {
        return GetInternalLogger(GenerateLoggerName(aType));
    }

    public static InternalLogWrapper GetInternalLogger(string aName)
    {
        return new InternalLogWrapper(aName);
    }

    /// <summary>
    /// The type's namespace-qualified name, with generic arguments written out: "BelmeZa.AbstractImageIgloo&lt;AtlasIgloo&gt;".
    /// </summary>
    public static string GenerateLoggerName(Type aType)
    {
        string lName = aType.IsGenericParameter || string.IsNullOrEmpty(aType.Namespace) ? aType.Name : aType.Namespace + "." + aType.Name;
        if (!aType.IsGenericType)
        {
            return lName;
        }
        string[] lArguments = Array.ConvertAll(aType.GetGenericArguments(), GenerateLoggerName);
        return lName.Substring(0, lName.IndexOf('`')) + "<" + string.Join(",", lArguments) + ">";
    }
}

/// <summary>
/// A named logger for game code: each line reads "[name] message". Debug lines print in debug builds only.
/// </summary>
public class LogWrapper
{
    protected readonly string m_Name;

    public LogWrapper(string aName)
    {
        m_Name = aName;
    }

    public void Debug(string aMessage)
    {
        if (global::Debug.isDebugBuild)
        {
            UnityEngine.Debug.Log(Format(aMessage));
        }
    }

    public void DebugFormat(string aFormat, params object[] aArgs)
    {
        Debug(string.Format(aFormat, aArgs));
    }

    public void Warn(string aMessage)
    {
        UnityEngine.Debug.LogWarning(Format(aMessage));
    }

    public void Error(string aMessage)
    {
        UnityEngine.Debug.LogError(Format(aMessage));
    }

    protected string Format(string aMessage)
    {
        return "[" + m_Name + "] " + aMessage;
    }
}

/// <summary>
/// The framework's own named logger, printing like LogWrapper.
/// </summary>
public class InternalLogWrapper : LogWrapper
{
    public InternalLogWrapper(string aName) : base(aName)
    {
    }
}
