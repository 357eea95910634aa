using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

/// <summary>
/// What an RData's GUID stands for: the asset aName of type aType in the Resources folder aPath.
/// </summary>
public class RDataValue
{
    public readonly string m_Path;
    public readonly string m_Name;
    public readonly Type m_Type;

    public RDataValue(string aPath, string aName, Type aType)
    {
        m_Path = aPath;
        m_Name = aName;
        m_Type = aType;
    }
}

public enum RDataAddResult
{
    ADDED,
    UPDATED,
    ERROR,
}

/// <summary>
/// Maps each RData GUID to its path, name and type. It starts from Resources/RDataDictionary.json:
/// <code>
/// {
///   "0aef33e7ccdb61744b0981e302f2b399": { "path": "Maps", "name": "EScreenMap", "type": "EScreenMap" },
///   ...
/// }
/// </code>
/// "path" is the folder under Resources ("" for the root), "name" the asset's name, "type" a class
/// name (simple or namespace-qualified) from a loaded assembly. Downloaded bundles add their own.
/// </summary>
public static class RDataDictionary
{
    private const string FILE_NAME = "RDataDictionary.json";

    private static Dictionary<string, RDataValue> s_Values;
    private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

    private static Dictionary<string, RDataValue> Values
    {
        get
        {
            if (s_Values == null)
            {
                s_Values = new Dictionary<string, RDataValue>();
                string lFile = Path.Combine(UnityEngine.EngineHost.ResourcesPath, FILE_NAME);
                if (File.Exists(lFile))
                {
                    using (JsonDocument lDocument = JsonDocument.Parse(File.ReadAllText(lFile)))
                    {
                        foreach (JsonProperty lEntry in lDocument.RootElement.EnumerateObject())
                        {
                            s_Values[lEntry.Name] = new RDataValue(lEntry.Value.GetProperty("path").GetString(), lEntry.Value.GetProperty("name").GetString(),
                                FindType(lEntry.Value.GetProperty("type").GetString()));
                        }
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("RDataDictionary: " + lFile + " is missing.");
                }
            }
            return s_Values;
        }
    }

    public static RDataAddResult AddValue(string aGUID, RDataValue aValue)
    {
        if (string.IsNullOrEmpty(aGUID) || aValue == null || string.IsNullOrEmpty(aValue.m_Name))
        {
            return RDataAddResult.ERROR;
        }
        bool lExists = Values.ContainsKey(aGUID);
        Values[aGUID] = aValue;
        return lExists ? RDataAddResult.UPDATED : RDataAddResult.ADDED;
    }

    /// <summary>
    /// The value held for aGUID, or null.
    /// </summary>
    public static RDataValue GetValue(string aGUID)
    {
        RDataValue lValue;
        return aGUID != null && Values.TryGetValue(aGUID, out lValue) ? lValue : null;
    }

    /// <summary>
    /// The GUID of the asset aName in folder aPath whose type is aType or derives from it, or null.
    /// </summary>
    public static string FindGUID(string aPath, string aName, Type aType)
    {
        foreach (KeyValuePair<string, RDataValue> lPair in Values)
        {
            if (lPair.Value.m_Name == aName && lPair.Value.m_Path == aPath
                && (aType == null || (lPair.Value.m_Type != null && aType.IsAssignableFrom(lPair.Value.m_Type))))
            {
                return lPair.Key;
            }
        }
        return null;
    }

    /// <summary>
    /// The type of that full or simple name in the loaded assemblies, or null.
    /// </summary>
    public static Type FindType(string aName)
    {
        if (string.IsNullOrEmpty(aName))
        {
            return null;
        }
        Type lType;
        if (!s_Types.TryGetValue(aName, out lType))
        {
            foreach (Assembly lAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                lType = lAssembly.GetType(aName);
                if (lType != null)
                {
                    break;
                }
            }
            if (lType == null)
            {
                foreach (Assembly lAssembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (!lAssembly.IsDynamic)
                    {
                        lType = Array.Find(lAssembly.GetTypes(), aType => aType.Name == aName);
                        if (lType != null)
                        {
                            break;
                        }
                    }
                }
            }
            s_Types[aName] = lType;
        }
        return lType;
    }
}
