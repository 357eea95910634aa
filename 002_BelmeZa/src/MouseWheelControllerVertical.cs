/*
 * Turns wheel motion into vertical scroll with its sign flipped, then scales it by sensitivity;
 * nothing is dispatched while disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class MouseWheelControllerVertical : AbstractMouseWheelController
    {
        public override void OnScroll(PointerEventData aEventData)
        {
            if (!Enabled) return;

            var Scroll = aEventData.scrollDelta.y * -1;
            Scroll *= m_Config.MouseWheelSensitivity;

            DispatchScrollEvent(new Vector2(0, Scroll));
        }
    }
}
