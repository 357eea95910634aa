/*
 * Colors a component from the selection state of another object. Awake finds an ISelectable on
 * m_Link, applies the normal color at once and subscribes to its StateUpdated event. Each reported
 * state is then mapped to the matching color of a ColorBlock, either this component's own or the
 * link's. The per-state hooks store the color and ColorUpdated applies it; TextColorLink applies
 * it by cross-fading its Text. A subclass must set Target before calling base.Awake, because the
 * first ColorUpdated runs inside it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public abstract class AbstractColorLink<T> : UnityBehaviour
    {
        [SerializeField]
        protected ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        public GameObject m_Link;
        public bool m_UseLinkColors;

        protected Color m_CurrentColor;
        protected T Target { get; set; }
        protected ISelectable Link { get; set; }

        protected virtual void Awake()
        {
            // With no link or no ISelectable on it, the component disables itself before
            // subscribing, so LinkOnStateUpdated and CurrenColorBlock never run with a null Link.
            if (m_Link == null)
            {
                UnityEngine.Debug.LogError($"{typeof(AbstractColorLink<T>)} :: Link needs a ISelectable component", gameObject);
                enabled = false;
                return;
            }

            Link = m_Link.GetComponent(typeof(ISelectable)) as ISelectable;
            if (Link == null)
            {
                UnityEngine.Debug.LogError($"{typeof(AbstractColorLink<T>)} :: Link needs a ISelectable component", gameObject);
                enabled = false;
                return;
            }

            m_CurrentColor = CurrenColorBlock.normalColor;
            ColorUpdated(true);
            // If the link is one of the Igloo controls, adding this handler makes it Refresh and
            // report its current state straight away.
            Link.StateUpdated += LinkOnStateUpdated;
        }

        private void LinkOnStateUpdated(int aState, bool aInstant)
        {
            // A state value not among these four cases leaves m_CurrentColor as it was, but
            // ColorUpdated below still reapplies it.
            switch ((UGUISelectionState) aState)
            {
                case UGUISelectionState.Normal:
                    Normal(CurrenColorBlock.normalColor, aInstant);
                    break;
                case UGUISelectionState.Highlighted:
                    Highlighted(CurrenColorBlock.highlightedColor, aInstant);
                    break;
                case UGUISelectionState.Pressed:
                    Pressed(CurrenColorBlock.pressedColor, aInstant);
                    break;
                case UGUISelectionState.Disabled:
                    Disabled(CurrenColorBlock.disabledColor, aInstant);
                    break;
            }

            ColorUpdated(aInstant);
        }

        protected virtual void Normal(Color aColor, bool aInstant)
        {
            m_CurrentColor = aColor;
        }

        protected virtual void Highlighted(Color aColor, bool aInstant)
        {
            m_CurrentColor = aColor;
        }

        protected virtual void Pressed(Color aColor, bool aInstant)
        {
            m_CurrentColor = aColor;
        }

        protected virtual void Disabled(Color aColor, bool aInstant)
        {
            m_CurrentColor = aColor;
        }

        protected virtual void ColorUpdated(bool aInstant)
        {
        }

        /// <summary>
        /// Reads Link, so it is only valid after Awake has found the ISelectable.
        /// </summary>
        protected ColorBlock CurrenColorBlock => m_UseLinkColors ? Link.colors : m_Colors;
    }

    public class TextColorLink : AbstractColorLink<Text>
    {
        protected override void Awake()
        {
            Target = GetComponent<Text>();
            if (Target == null)
            {
                UnityEngine.Debug.LogError($"{typeof(TextColorLink)} :: A Text component is required", gameObject);
                enabled = false;
                return;
            }

            base.Awake();
        }

        protected override void ColorUpdated(bool aInstant)
        {
            base.ColorUpdated(aInstant);
            // The multiplier and fade duration always come from m_Colors, even when
            // m_UseLinkColors picks the link's colors.
            StartColorTween(m_CurrentColor * m_Colors.colorMultiplier, aInstant, m_Colors.fadeDuration);
        }

        protected void StartColorTween(Color aTargetColor, bool aInstant, float aFadeDuration)
        {
            // When the Text is inactive, no fade starts and the color waits for the next state
            // report.
            if (Target.IsActive())
            {
                // An instant update fades over zero seconds, and ignoring time scale keeps fades
                // running while the game is paused.
                Target.CrossFadeColor(aTargetColor, aInstant ? 0.0f : aFadeDuration, ignoreTimeScale: true,
                    useAlpha: true);
            }
        }
    }
}
