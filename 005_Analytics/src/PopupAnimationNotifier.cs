/*
 * Turns the two completion calls into events. Each method raises its own event and does nothing if
 * no handler is subscribed.
 */
using UnityEngine;

public class PopupAnimationNotifier : MonoBehaviour
{
    public event PopupInCompleted OnPopupInCompleted;

    public delegate void PopupInCompleted();

    public event PopupOutCompleted OnPopupOutCompleted;

    public delegate void PopupOutCompleted();

    public void PopupInAnimationCompleted()
    {
        if (OnPopupInCompleted != null)
        {
            OnPopupInCompleted();
        }
    }

    public void PopupOutAnimationCompleted()
    {
        if (OnPopupOutCompleted != null)
        {
            OnPopupOutCompleted();
        }
    }
}
