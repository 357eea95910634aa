namespace BelmeZa
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// Central Caching System for AtlasMaker texture
    /// </summary>
    internal static class AtlasMakerCache
    {

        /// <summary>
        /// Caching System for loaded atlas textures
        /// </summary>
        private static readonly Dictionary<AtlasData, AtlasMakerCacheTextureHandle> s_TextureHandler = new Dictionary<AtlasData, AtlasMakerCacheTextureHandle>();

        /// <summary>
        /// Load the requested atlas
        /// </summary>
        /// <param name="aAtlasData">AtlasData to be loaded</param>
        /// <returns>Interface of Texture Handle</returns>
        public static IAtlasMakerCacheTextureHandle LoadAtlas(AtlasData aAtlasData)
        {
            // Loads run as coroutines on this manager, so without it nothing could load. The null
            // handle returned here never loads and never raises LoadComplete.
            if (!MonoSingleton<AtlasMakerCacheManager>.IsInstantiated)
            {
                Debug.LogError(string.Format("ERROR:: Missing instance of \"{0}\". Make sure it's instantiated in your scene. Cannot load requested atlas.", typeof(AtlasMakerCacheManager)));
                return new NullAtlasMakerCacheTextureHandle();
            }

            if (aAtlasData.IsNull())
            {
                Debug.LogError(string.Format("ERROR:: Provided atlas is null."));
                return new NullAtlasMakerCacheTextureHandle();
            }

            // There is one shared handle per AtlasData. Entries are kept after unload; the handle
            // drops back to Null and the next call reloads it.
            if (!s_TextureHandler.ContainsKey(aAtlasData))
            {
                s_TextureHandler.Add(aAtlasData, new AtlasMakerCacheTextureHandle(aAtlasData));
            }

            var lTextureHandle = s_TextureHandler[aAtlasData];
            // Only Null starts a load. A handle that is Loading or Loaded is shared as it is, so
            // callers must wait for LoadComplete or check IsLoaded.
            if (lTextureHandle.State == AtlasMakerCacheTextureHandle.AtlasMakerCacheState.Null)
            {
                // Runs on the manager rather than on the caller, so a caller that stops its own
                // coroutines does not abort a load that other holders share.
                MonoSingleton<AtlasMakerCacheManager>.Instance.Coroutine(lTextureHandle.LoadTexture());
            }

            // Each call that reaches here adds one reference and needs one matching Release.
            lTextureHandle.IncreaseCount();

            return lTextureHandle;
        }


        /// <summary>
        /// A default invalid version of an atlas handler
        /// </summary>
        internal class NullAtlasMakerCacheTextureHandle : IAtlasMakerCacheTextureHandle
        {
            /// <summary>
            /// [DEFAULT] Nothing to return
            /// </summary>
            public event Action<Texture2D> LoadComplete;

            /// <summary>
            /// [DEFAULT] Release nothing
            /// </summary>
            public void Release() { }

            /// <summary>
            /// [DEFAULT] Return null
            /// </summary>
            public Texture2D Texture { get { return null; } }

            /// <summary>
            /// [DEFAULT] Textures are not loaded
            /// </summary>
            public bool IsLoaded { get { return false; } }
        }

        /// <summary>
        /// A class for handling texture loads
        /// </summary>
        internal class AtlasMakerCacheTextureHandle : IAtlasMakerCacheTextureHandle
        {
            /// <summary>
            /// Atlas load count
            /// </summary>
            private ushort m_LoadCount;

            /// <summary>
            /// Atlas Texture Load complete
            /// </summary>
            public event Action<Texture2D> LoadComplete;

            /// <summary>
            /// Atlas Data to be load
            /// </summary>
            public AtlasData AtlasData { get; private set; }

            /// <summary>
            /// State of the atlas handler
            /// </summary>
            public AtlasMakerCacheState State { get; private set; }

            /// <summary>
            /// Loaded texture
            /// </summary>
            public Texture2D Texture { get; private set; }

            /// <summary>
            /// Determine whether the atlas is loaded
            /// </summary>
            public bool IsLoaded { get { return State == AtlasMakerCacheState.Loaded; } }

            /// <summary>
            /// Construct an atlas load handle
            /// </summary>
            /// <param name="aAtlasData">AtlasData to be load</param>
            public AtlasMakerCacheTextureHandle(AtlasData aAtlasData)
            {
                AtlasData = aAtlasData;
                m_LoadCount = 0;
                // Starts in Null, not None, because Null is the state LoadAtlas reads as needing a
                // load.
                State = AtlasMakerCacheState.Null;
            }

            /// <summary>
            /// Increase the load count reference of an atlas
            /// </summary>
            public void IncreaseCount()
            {
                ++m_LoadCount;
            }

            /// <summary>
            /// Release the atlas. If there is no more reference to it, unload the atlas from the caching system
            /// </summary>
            public void Release()
            {
                // The count is unsigned, so the unload only happens when it reaches exactly 0.
                --m_LoadCount;
                if (m_LoadCount <= 0)
                {
                    UnloadTexture();
                }
            }

            /// <summary>
            /// Set and refresh the texture
            /// </summary>
            /// <param name="aTexture">Texture to be set</param>
            private void SetTexture(Texture2D aTexture)
            {
                Texture = aTexture;
                State = AtlasMakerCacheState.Loaded;

                // If every holder released while the load was pending, the texture just set is
                // unloaded straight away and the state returns to Null.
                if (m_LoadCount <= 0)
                {
                    UnloadTexture();
                }
            }

            /// <summary>
            /// Unload the current texture
            /// </summary>
            private void UnloadTexture()
            {
                // While Loading there is no texture yet, so only the count is reset and the state
                // stays: a caller in the meantime shares the pending load, and the coroutine checks
                // the count again when it finishes.
                if (State == AtlasMakerCacheState.Loaded)
                {
                    Resources.UnloadAsset(Texture);
                }

                m_LoadCount = 0;
                if (State != AtlasMakerCacheState.Loading)
                {
                    State = AtlasMakerCacheState.Null;
                }
            }

            /// <summary>
            /// Coroutine for loading the atlas
            /// </summary>
            public IEnumerator LoadTexture()
            {
                // Setting Loading first keeps LoadAtlas from starting a second load while this one
                // waits. SetTexture reads the target before Dispose, and listeners run last, once
                // the state is settled.
                State = AtlasMakerCacheState.Loading;

                // Wait for load
                yield return AtlasData.m_Texture.Load();

                // Set Texture
                SetTexture((AtlasData.m_Texture.target as Texture2D));

                // Dispose Resource
                AtlasData.m_Texture.Dispose();

                // Invoke OnLoadComplete
                LoadComplete.SafeInvoke(Texture);
            }

            /// <summary>
            /// Describes atlas handler state
            /// </summary>
            public enum AtlasMakerCacheState
            {
                None, /// Default state
                Loading, /// Loading Atlas
                Loaded, /// Loaded Atlas
                Null, /// Reset Atlas
            }
        }

        /// <summary>
        /// An interface for any atlas maker handler cache
        /// </summary>
        public interface IAtlasMakerCacheTextureHandle
        {
            /// <summary>
            /// Called when the texture is finish loading
            /// </summary>
            event Action<Texture2D> LoadComplete;

            /// <summary>
            /// Method used to release the current atlas
            /// </summary>
            void Release();

            /// <summary>
            /// Get the texture of the texture handler
            /// </summary>
            Texture2D Texture { get; }

            /// <summary>
            /// Determine whether the texture is already loaded
            /// </summary>
            bool IsLoaded { get; }
        }
    }

    /// <summary>
    /// Simple IEnumerator Runner
    /// </summary>
    public class AtlasMakerCacheManager : MonoSingleton<AtlasMakerCacheManager>
    {
        /// <summary>
        /// Nothing to initialize
        /// </summary>
        protected override void Init() {}

        /// <summary>
        /// Execute an IEnumerator Coroutine
        /// </summary>
        /// <param name="aEnumerator">Coroutine to run</param>
        public void Coroutine(IEnumerator aEnumerator)
        {
            // StartCoroutine runs the enumerator up to its first yield at once, so the handle is
            // already Loading when LoadAtlas returns.
            StartCoroutine(aEnumerator);
        }
    }
}
