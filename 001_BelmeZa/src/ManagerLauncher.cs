using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Creates, once each, every MonoSingleton marked [FrimaManager] or [AllalorManager] in the loaded
    /// assemblies, then sets IsInit and raises OnManagersLaunched. Each manager gets its own object,
    /// hung off the [FrimaManagerLauncher] boot object when there is one (which keeps itself across
    /// scene loads), otherwise kept across scene loads by MonoSingleton. The launch runs when the
    /// launcher is first instantiated (ManagerLauncher.Instance), which the boot code does.
    /// </summary>
    public class ManagerLauncher : MonoSingleton<ManagerLauncher>
    {
        public static event Action OnManagersLaunched;

        public bool IsInit { get; private set; }

        protected override void Init()
        {
            List<Type> lManagers = new List<Type>();
            Transform lHost = null;
            foreach (Assembly lAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (lAssembly.IsDynamic)
                {
                    continue;
                }
                foreach (Type lType in lAssembly.GetTypes())
                {
                    if (lHost == null && lType.IsDefined(typeof(FrimaManagerLauncherAttribute), false))
                    {
                        Component lLauncher = FindObjectOfType(lType) as Component;
                        lHost = lLauncher != null ? lLauncher.transform : null;
                    }
                    if (!lType.IsAbstract && (lType.IsDefined(typeof(FrimaManagerAttribute), false) || lType.IsDefined(typeof(AllalorManagerAttribute), false)))
                    {
                        lManagers.Add(lType);
                    }
                }
            }
            // A fixed order, so that every run creates the managers alike.
            lManagers.Sort((aX, aY) => string.CompareOrdinal(aX.FullName, aY.FullName));

            foreach (Type lType in lManagers)
            {
                const BindingFlags lStatic = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                if (lHost != null && !(bool)lType.GetProperty("IsInstantiated", lStatic).GetValue(null))
                {
                    GameObject lObject = new GameObject(lType.Name);
                    lObject.transform.SetParent(lHost, false);
                    lObject.AddComponent(lType);
                }
                // Sets up the instance when there is no host, or when it was not set by Awake.
                lType.GetProperty("Instance", lStatic).GetValue(null);
            }

            global::Debug.GetInternalLogger(typeof(ManagerLauncher)).Debug("Managers launched: " + string.Join(", ", lManagers.ConvertAll(aType => aType.Name)));
            IsInit = true;
            if (OnManagersLaunched != null)
            {
                OnManagersLaunched();
            }
        }
    }
}
