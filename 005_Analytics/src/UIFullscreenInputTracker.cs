/*
 * In each frame where the primary button goes down with no UI element selected, calls
 * OnPointerDown on this object's TapDetector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIFullscreenInputTracker : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject == null)
            GetComponent<TapDetector>().OnPointerDown();
    }
}
