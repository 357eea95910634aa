namespace BelmeZa
{
    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// AtlasData Scriptable Object.
    /// This script is responsible for storing the packing configuration, texture and sprite lists.
    /// </summary>
    public class AtlasData : ScriptableObject
    {
        /// <summary>
        /// Rdata containing information of the packed texture
        /// </summary>
        public RData m_Texture;

        /// <summary>
        /// State of the packed texture
        /// </summary>
        public AtlasGenerationState m_State;

        /// <summary>
        /// Pixel unit of the packed texture
        /// </summary>
        public int m_PixelUnits = 100;

        /// <summary>
        /// Atlas Texture configuration settings
        /// </summary>
        public string m_AtlasConfig = string.Empty;

        /// <summary>
        /// Packing algorithm type
        /// </summary>
        public string m_PackerType = string.Empty;

        /// <summary>
        /// List of all the sprites inside the packed texture
        /// </summary>
        public List<SpriteData> m_Sprites = new List<SpriteData>();

        /// <summary>
        /// Current number of atlas use
        /// </summary>
        [System.NonSerialized]
        public int m_UseCount;


        /// <summary>
        /// Get packaged texture size
        /// </summary>
        /// <returns>Vector size of packed atlas</returns>
        public Vector2 GetSize()
        {
            // Null when the target is missing or is not a Texture2D.
            var lTexture = m_Texture.target as Texture2D;
            // Unity's bool conversion also treats a destroyed texture as absent; in either case
            // the size is (0, 0).
            return !lTexture ? new Vector2() : new Vector2(lTexture.width, lTexture.height);
        }
    }
}
