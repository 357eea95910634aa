/*
 * Awake gathers every MonoBehaviour on this object and below it, including inactive ones, and
 * calls Init on each IVirtualScrollListComponent among them, handing over this config. All six
 * accessors share the same lookup: the first gathered behaviour that can be cast to T, or null. So
 * the type argument alone decides what comes back, and when two components match the same type the
 * first in gathering order wins. The settings are serialized fields exposed read-only.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Sits on the masked list object. On Awake it gathers the components below it and calls Init on
    /// every IVirtualScrollListComponent; the accessors look the collaborators up among them.
    /// </summary>
    public class VirtualScrollListConfig : UnityBehaviour, IVirtualScrollListConfig
    {
        [SerializeField] protected float m_PaddingTop;
        [SerializeField] protected float m_PaddingBottom;
        [SerializeField] protected float m_PaddingLeft;
        [SerializeField] protected float m_PaddingRight;
        [SerializeField] protected float m_ScrollSpeed = 1f;
        [SerializeField] protected bool m_UseScrollbar = true;
        [SerializeField] protected float m_MouseWheelSensitivity = 30f;
        [SerializeField] protected bool m_AutoScaleHandle = true;
        [SerializeField] protected float m_MinHandleSize = 0.1f;
        [SerializeField] protected bool m_AutoHideScrollbar;

        protected readonly List<MonoBehaviour> m_Behaviours = new List<MonoBehaviour>();

        protected virtual void Awake()
        {
            // Passing true includes inactive children; the config's own components are in the
            // result too.
            m_Behaviours.AddRange(GetComponentsInChildren<MonoBehaviour>(true));
            // The list is complete before the first Init, so a component that looks up another in
            // its Init finds it even if that one is not yet initialized.
            foreach (var Behaviour in m_Behaviours)
            {
                var Component = Behaviour as IVirtualScrollListComponent;
                if (Component != null)
                    Component.Init(this);
            }
        }

        protected override void OnDestroy()
        {
            m_Behaviours.Clear();
            base.OnDestroy();
        }

        /// <summary>
        /// Linear search in gathering order; returns null when nothing matches.
        /// </summary>
        protected virtual T Find<T>() where T : class
        {
            foreach (var Behaviour in m_Behaviours)
            {
                var Found = Behaviour as T;
                if (Found != null)
                    return Found;
            }
            return null;
        }

        /// <summary>
        /// The accessor's name does not narrow the search; only T does.
        /// </summary>
        public T ItemContainer<T>() where T : class { return Find<T>(); }
        public T Scroller<T>() where T : class { return Find<T>(); }
        public T ScrollList<T>() where T : class { return Find<T>(); }
        public T Scrollbar<T>() where T : class { return Find<T>(); }
        public T ScrollBehaviour<T>() where T : class { return Find<T>(); }
        public T Viewport<T>() where T : class { return Find<T>(); }

        /// <summary>
        /// The mask is this object's own transform, so the config must sit on the masked object.
        /// </summary>
        public virtual Transform MaskTransform { get { return transform; } }
        public virtual float PaddingTop { get { return m_PaddingTop; } }
        public virtual float PaddingBottom { get { return m_PaddingBottom; } }
        public virtual float PaddingLeft { get { return m_PaddingLeft; } }
        public virtual float PaddingRight { get { return m_PaddingRight; } }
        public virtual float ScrollSpeed { get { return m_ScrollSpeed; } }
        public virtual bool UseScrollbar { get { return m_UseScrollbar; } }
        public virtual float MouseWheelSensitivity { get { return m_MouseWheelSensitivity; } }
        public virtual bool AutoScaleHandle { get { return m_AutoScaleHandle; } }
        public virtual float MinHandleSize { get { return m_MinHandleSize; } }
        public virtual bool AutoHideScrollbar { get { return m_AutoHideScrollbar; } }
    }
}
