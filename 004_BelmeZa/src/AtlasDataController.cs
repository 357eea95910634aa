/*
 * Loads the texture for an AtlasData and reports completion through the callback given to the
 * constructor. In the editor the texture is read from AtlasData.m_Texture and reported at once. In
 * a player it is requested from AtlasMakerCache and reported at once if already loaded, otherwise
 * on the handle's LoadComplete. LoadTexture and Release both stop listening to the current handle
 * before letting it go.
 */
using UnityEngine;

namespace BelmeZa
{
    public class AtlasDataController
    {
        private readonly System.Action m_TextureLoadedCallback;
        private AtlasMakerCache.IAtlasMakerCacheTextureHandle m_TextureHandler;

        public AtlasData AtlasData { get; private set; }
        public Texture2D Texture { get; private set; }

        public AtlasDataController(System.Action aTextureLoadedCallback)
        {
            m_TextureLoadedCallback = aTextureLoadedCallback;
        }

        /// <summary>
        /// Records the handle before forwarding its texture, so the other overload can unsubscribe
        /// from it.
        /// </summary>
        internal virtual void TextureLoaded(AtlasMakerCache.IAtlasMakerCacheTextureHandle aTextureHandle)
        {
            m_TextureHandler = aTextureHandle;
            TextureLoaded(m_TextureHandler.Texture);
        }

        internal virtual void TextureLoaded(Texture2D aTexture)
        {
            // Unsubscribes so that one load reports at most once.
            if (m_TextureHandler.IsNotNull())
            {
                m_TextureHandler.LoadComplete -= TextureLoaded;
            }

            Texture = aTexture;
            // When the texture is ready immediately, the callback runs inside LoadTexture itself.
            m_TextureLoadedCallback.Invoke();
        }

        public void Release()
        {
            if (m_TextureHandler.IsNotNull())
            {
                m_TextureHandler.LoadComplete -= TextureLoaded;
            }

            // With no AtlasData, Release returns early and keeps the handle and Texture fields.
            if (AtlasData.IsNull())
            {
                return;
            }

            if (!Application.isEditor && m_TextureHandler != null)
            {
                m_TextureHandler.Release();
            }

            m_TextureHandler = null;
            Texture = null;
            AtlasData = null;
        }

        public void LoadTexture(AtlasData aAtlasData)
        {
            // The previous handle is let go first, also when no new atlas is given, and stops
            // listening, so a late completion of it cannot overwrite the new texture.
            if (m_TextureHandler.IsNotNull())
            {
                m_TextureHandler.LoadComplete -= TextureLoaded;
                m_TextureHandler.Release();
                m_TextureHandler = null;
            }

            AtlasData = aAtlasData;

            if (AtlasData.IsNull())
            {
                return;
            }

            if (Application.isEditor)
            {
                // Only warns, in editor play mode; loading still goes on from the asset.
                if (Application.isPlaying && !AtlasMakerCacheManager.IsInstantiated)
                {
                    UnityEngine.Debug.LogWarning(
                        $"ERROR:: Missing instance of \"{typeof(AtlasMakerCacheManager)}\". Make sure it's instantiated in your scene otherwise this will crash outside the editor.");
                }

                TextureLoaded(AtlasData.m_Texture.target as Texture2D);
                return;
            }
            m_TextureHandler = AtlasMakerCache.LoadAtlas(AtlasData);

            if (m_TextureHandler.IsLoaded)
            {
                TextureLoaded(m_TextureHandler.Texture);
            }
            else
            {
                m_TextureHandler.LoadComplete += TextureLoaded;
            }
        }
    }
}
