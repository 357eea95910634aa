/*
 * Describes the usable area of the list's mask rectangle: each edge and size is the mask's local
 * rect shrunk by the configured paddings. Ready fires, and IsReady turns true, once Unity calls
 * Start. Init must run before any property is read, because every property goes through the config
 * and the cast mask transform.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    public class ScrollListViewport : UnityBehaviour, IScrollListViewport, IVirtualScrollListComponent
    {
        protected IVirtualScrollListConfig m_Config;
        protected RectTransform m_RectTransformRef;

        public event Action Ready;

        public virtual bool IsReady { get; private set; }

        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;
            m_RectTransformRef = (RectTransform)m_Config.MaskTransform;

        }

        protected override void OnDestroy()
        {
            Ready = null;
            m_Config = null;
            m_RectTransformRef = null;
            base.OnDestroy();
        }

        public virtual float Top
        {
            // Local rect coordinates grow upward, so the top edge moves down by its padding; for
            // example, yMax 250 with padding 10 gives 240.
            get { return m_RectTransformRef.rect.yMax - m_Config.PaddingTop; }
        }

        public virtual float Bottom
        {
            get { return m_RectTransformRef.rect.yMin + m_Config.PaddingBottom; }
        }

        public virtual float Left
        {
            get { return m_RectTransformRef.rect.xMin + m_Config.PaddingLeft; }
        }

        public virtual float Right
        {
            get { return m_RectTransformRef.rect.xMax - m_Config.PaddingRight; }
        }

        public virtual float Height
        {
            get { return m_RectTransformRef.rect.height - (m_Config.PaddingTop + m_Config.PaddingBottom); }
        }

        public virtual float Width
        {
            get { return m_RectTransformRef.rect.width - (m_Config.PaddingLeft + m_Config.PaddingRight); }
        }

        public virtual Vector2 Center
        {
            // Center ignores the paddings and is the middle of the whole mask rect.
            get { return m_RectTransformRef.rect.center; }
        }

        public virtual void Start()
        {
            IsReady = true;
            if (Ready != null)
                Ready();
        }
    }
}
