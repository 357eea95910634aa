/*
 * Rejects every UI raycast on its object, so pointer events pass through to whatever lies behind
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class GraphicIgnoreRaycast : UnityBehaviour, ICanvasRaycastFilter
    {
        public virtual bool IsRaycastLocationValid(Vector2 aScreenPoint, Camera aEventCamera)
        {
            return false;
        }
    }
}
