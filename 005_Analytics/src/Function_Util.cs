using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BelmeZa;
using UnityEngine;
using I2.Loc;

public static class Function_Util
{
    /// <summary>
    /// Picks a uniformly random element; the int Range overload excludes the upper bound. An empty
    /// array throws.
    /// </summary>
    public static T GetOne<T>(this T[] aValues)
    {
        return aValues[UnityEngine.Random.Range(0, aValues.Length)];
    }

    public static T GetOne<T>(this List<T> aValues)
    {
        return aValues[UnityEngine.Random.Range(0, aValues.Count)];
    }

    /// <summary>
    /// Determines whether an enum flag hass a flag value
    /// </summary>
    /// <param name="aEnumValue"></param>
    /// <param name="aFlagValue"></param>
    /// <returns></returns>
    public static bool HasFlag(this Enum aEnumValue, Enum aFlagValue)
    {
        // Convert.ToInt32 throws on enums whose values do not fit in an int.
        int enumValue = Convert.ToInt32(aEnumValue);
        int flagValue = Convert.ToInt32(aFlagValue);
        // A flag value of 0 always returns true.
        return (enumValue & flagValue) == flagValue;
    }

    /// <summary>
    /// Counts the number of flag in an enum flag
    /// </summary>
    /// <param name="aEnumValue"></param>
    /// <returns></returns>
    public static int FlagsCount(this System.Enum aEnumValue)
    {
        int v = Convert.ToInt32(aEnumValue);
        int count = 0;
        for (int i = 0; i < 32; ++i)
        {
            // Testing with > 0 skips bit 31, since 1 << 31 is negative, so negative values count
            // one fewer bit.
            if ((v & (1 << i)) > 0) ++count;
        }

        return count;
    }

    /// <summary>
    /// Retrieves every flags inside a flag value
    /// </summary>
    /// <typeparam name="TEnumType"></typeparam>
    /// <param name="aFlagEnum"></param>
    /// <returns></returns>
    public static IEnumerable<TEnumType> GetFlagList<TEnumType>(this TEnumType aFlagEnum)
    {
        // Relies on Enum.ToString joining flags with ", "; a value with no named combination
        // yields its number and Parse still accepts it.
        return aFlagEnum.ToString().Split(new string[] { ", " }, StringSplitOptions.None)
            .Select(v => (TEnumType)Enum.Parse(typeof(TEnumType), v));
    }

    /// <summary>
    /// Used to retrieves a custom attribute
    /// </summary>
    /// <param name="enumValue"></param>
    /// <returns></returns>
    public static object[] GetAttributes(this Enum enumValue)
    {
        Type type = enumValue.GetType();
        // Throws on a value with no named member, because memInfo is then empty.
        MemberInfo[] memInfo = type.GetMember(enumValue.ToString());
        object[] attributes = memInfo[0].GetCustomAttributes(true);
        return attributes;
    }

    public static T GetAttribute<T>(this Enum enumValue) where T : Attribute
    {
        // Returns null when the member has no attribute of type T.
        return GetAttributes<T>(enumValue).FirstOrDefault();
    }

    public static IEnumerable<T> GetAttributes<T>(this Enum enumValue) where T : Attribute
    {
        var attributes = enumValue.GetAttributes();
        return attributes.OfType<T>().Select(t => t);
    }

    public static bool RunningStateIsTag(this Animator animator, int layerIndex, string aTag)
    {
        // During a transition the destination state decides, so the tag reflects where the
        // animator is heading.
        return (animator.IsInTransition(layerIndex) && animator.GetNextAnimatorStateInfo(layerIndex).IsTag(aTag)) || 
                (!animator.IsInTransition(layerIndex) && animator.GetCurrentAnimatorStateInfo(layerIndex).IsTag(aTag));
    }

    public static void ForeachValue<TKey,TValue>(this Dictionary<TKey,TValue> dictionary, Action<TValue> action)
    {
        foreach (TValue v in dictionary.Values)
            action(v);
    }

    /// <summary>
    /// Expects "(x,y,z)", with a dot as the decimal separator whatever the device's culture.
    /// </summary>
    public static void Parse(this ref Vector3 aVec3, string aVec3String)
    {
        string[] content = aVec3String.Substring(1, aVec3String.Length - 2).Split(',');
        aVec3.x = float.Parse(content[0], CultureInfo.InvariantCulture);
        aVec3.y = float.Parse(content[1], CultureInfo.InvariantCulture);
        aVec3.z = float.Parse(content[2], CultureInfo.InvariantCulture);
    }
}
