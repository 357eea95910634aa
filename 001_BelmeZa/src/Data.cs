using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Loads the assets of RData (ResourcesLoader's loader reads Resources or asset bundles).
    /// </summary>
    public interface IDataLoader
    {
        /// <summary>The behaviour that runs the loading coroutines.</summary>
        MonoBehaviour GetInstance();

        /// <summary>Loads over frames; the last object it yields is the asset.</summary>
        IEnumerator LoadResources(RData aData);

        IEnumerator LoadLevel(RData aData);

        Object GetResources(RData aData);

        bool IsAvailable(RData aData, out string aErrorMessage);
    }

    /// <summary>
    /// The registered data loaders; RData loads through the last one registered.
    /// </summary>
    public static class Data
    {
        private static readonly List<IDataLoader> s_Loaders = new List<IDataLoader>();

        public static IDataLoader Loader
        {
            get { return s_Loaders.Count > 0 ? s_Loaders[s_Loaders.Count - 1] : null; }
        }

        public static void RegisterDataLoader(IDataLoader aLoader)
        {
            s_Loaders.Add(aLoader);
        }

        public static void UnRegisterDataLoader(IDataLoader aLoader)
        {
            s_Loaders.Remove(aLoader);
        }
    }
}
