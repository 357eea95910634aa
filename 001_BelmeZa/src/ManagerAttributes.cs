using System;

/// <summary>
/// Marks a MonoSingleton that ManagerLauncher creates at launch.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class FrimaManagerAttribute : Attribute
{
}

/// <summary>
/// Marks the boot component whose object starts the game; ManagerLauncher is launched for it.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class FrimaManagerLauncherAttribute : Attribute
{
}

namespace BelmeZa
{
    /// <summary>
    /// Marks a framework MonoSingleton that ManagerLauncher creates at launch.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class AllalorManagerAttribute : Attribute
    {
    }

    /// <summary>
    /// The marked field, property or return value may be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter)]
    public class CanBeNullAttribute : Attribute
    {
    }
}
