namespace BelmeZa
{
    public abstract partial class AbstractButtonIgloo<T>
    {
        /// <summary>
        /// Loads the atlas entry for the current resolution; Refresh runs once its texture is there.
        /// </summary>
        protected void LoadAtlas()
        {
            RData lEntry = Atlas.GetEntry(ResolutionIglooConfig.CurrentResolution);
            // With no entry for this resolution the error is logged and the sprites stay as they are.
            if (lEntry.IsNull())
            {
                m_Logger.Error(string.Format("{0}::LoadAtlas -- No data for resolution {1} in atlas {2}.", GetType(), ResolutionIglooConfig.CurrentResolution, Atlas.name));
                return;
            }

            LoadAtlasTexture((AtlasData)lEntry.target);
        }
    }
}
