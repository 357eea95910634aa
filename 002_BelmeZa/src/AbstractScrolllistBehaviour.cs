namespace BelmeZa
{
    /// <summary>
    /// Base of the list's components: the config hands itself over in Init.
    /// </summary>
    public abstract class AbstractScrolllistBehaviour : UnityBehaviour
    {
        protected IVirtualScrollListConfig m_Config;

        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;
        }

        protected override void OnDestroy()
        {
            m_Config = null;
            base.OnDestroy();
        }
    }
}
