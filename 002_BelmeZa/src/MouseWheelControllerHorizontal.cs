/*
 * Turns vertical wheel motion into horizontal scroll, scales it by the configured sensitivity and
 * sends it without flipping the sign; nothing is dispatched while disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class MouseWheelControllerHorizontal : AbstractMouseWheelController
    {
        public override void OnScroll(PointerEventData aEventData)
        {
            if (!Enabled) return;

            var Scroll = aEventData.scrollDelta.y;
            Scroll = Scroll * m_Config.MouseWheelSensitivity;

            DispatchScrollEvent(new Vector2(Scroll, 0));
        }

    }
}
