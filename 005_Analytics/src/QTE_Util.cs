/*
 * Tests the mouse position against UI rectangles. Both camera-based helpers use the first enabled
 * camera tagged "UI" and fall back to Camera.main when none is found.
 */
using UnityEngine;

public static class QTE_Util
{
    // Specific only to canvas with renderMode = ScreenSpaceOverlay
    static public Vector2 GetRelativeMousePosition(this RectTransform aRectTransform)
    {
        Vector2 mousePosition;
        Camera canvasCamera = Camera.main;

        // Camera.allCameras only lists enabled cameras, so a disabled UI camera is skipped.
        foreach (Camera cam in Camera.allCameras)
            if (cam.tag == "UI")
            {
                canvasCamera = cam;
                break;
            }

        // The result is the mouse position in the rectangle's own local space.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    aRectTransform, Input.mousePosition, canvasCamera, out mousePosition);
        return mousePosition;
    }

    static public bool IsInRect(this Vector2 aPoint, RectTransform aRect)
    {
        // The bounds are localPosition plus or minus half the rect size. For example,
        // localPosition (100,0) and size (40,20) give x in (80,120) and y in (-10,10).
        Vector2 minRect = new Vector2(aRect.localPosition.x - aRect.rect.size.x * 0.5f,
                                  aRect.localPosition.y - aRect.rect.size.y * 0.5f);
        Vector2 maxRect = new Vector2(aRect.localPosition.x + aRect.rect.size.x * 0.5f,
                                aRect.localPosition.y + aRect.rect.size.y * 0.5f);
        // The comparisons are strict, so a point exactly on an edge counts as outside.
        return aPoint.x < maxRect.x && aPoint.y < maxRect.y && aPoint.x > minRect.x && aPoint.y > minRect.y;

    }

    static public bool IsMouseInRect(this RectTransform aRectTransform)
    {
        Camera canvasCamera = Camera.main;

        foreach (Camera cam in Camera.allCameras)
            if (cam.tag == "UI")
            {
                canvasCamera = cam;
                break;
            }
        // This test runs in screen space, unlike IsInRect.
        return RectTransformUtility.RectangleContainsScreenPoint(aRectTransform, Input.mousePosition, canvasCamera);
    }
}
