/*
 * Detects single mouse swipes and passes each one's direction to the overridable OnSwipeCompleted.
 * A gesture starts when the button is held inside CaptureArea. It is dropped if it lasts longer
 * than maxSwipeTime or if the pointer moves back toward its start. It completes once its distance
 * passes a share of the screen width. Holding the button after a swipe starts a new gesture from
 * the current position.
 */
using UnityEngine;

public class SwipeDetector : MonoBehaviour
{
    public RectTransform CaptureArea;

    [Range(0, 1)]
    public float RelativeSwipeDist = 0.15f;    // Normalized swipe dist threshold
    public float maxSwipeTime;

    private float sqrSwipeDist;
    private bool isSwipe;
    private float fingerStartTime;
    private Vector3 fingerStartPos;
    private float lastGestureDist;

    protected virtual void Start()
    {
        // Stored squared so per-frame checks skip the square root; for example, width 1920 and
        // 0.15 give 288 pixels, stored as 82944.
        sqrSwipeDist = Mathf.Pow(Screen.currentResolution.width * RelativeSwipeDist, 2);
    }

    public virtual void Update()
    {
        if (!Input.GetMouseButton(0))
        {
            isSwipe = false;
            lastGestureDist = 0;
            return;
        }

        if (isSwipe)
        {
            // Time.time is scaled, so a slowed time scale lengthens the real time a swipe is
            // allowed.
            float time = Time.time - fingerStartTime; // time since swipe start
            float sqrDelta = (Input.mousePosition - fingerStartPos).sqrMagnitude; // displacement since swipe start

            // A squared distance smaller than last frame's means the pointer turned back, which
            // cancels the gesture.
            if (time > maxSwipeTime || sqrDelta < lastGestureDist)
            {
                isSwipe = false;
                lastGestureDist = 0;
                return;
            }

            if (sqrDelta > sqrSwipeDist)
            {
                SwipeDirection? direction = GetSwipeDirection();
                if (direction.HasValue)
                {
                    OnSwipeCompleted(direction.Value);
                }

                isSwipe = false;
                lastGestureDist = 0;
            }
            else
            {
                lastGestureDist = sqrDelta;
            }
        }
        else
        {
            // The start point is refreshed on every held frame without a gesture, even outside the
            // area, and stays fixed once a gesture begins.
            fingerStartPos = Input.mousePosition;
            if (QTE_Util.IsMouseInRect(CaptureArea))
            {
                isSwipe = true;
                fingerStartTime = Time.time;
            }
        }
    }

    protected virtual void OnSwipeCompleted(SwipeDirection aDirection)
    {
    }

    protected virtual SwipeDirection? GetSwipeDirection()
    {
        // The longer axis wins, and an exact tie counts as vertical.
        Vector2 deltaSwipe = Input.mousePosition - fingerStartPos;

        // Cache the swipe direction
        Vector2 swipeDirection = Vector2.zero;

        //get direction with higher magnitude
        if (Mathf.Abs(deltaSwipe.x) > Mathf.Abs(deltaSwipe.y))
        {
            // the swipe is horizontal:
            swipeDirection = Vector2.right * Mathf.Sign(deltaSwipe.x);
        }
        else
        {
            // the swipe is vertical:
            swipeDirection = Vector2.up * Mathf.Sign(deltaSwipe.y);
        }

        // Apply the swipe direction
        if (swipeDirection.x != 0)
        {
            if (swipeDirection.x > 0)
            {
                // Swipe on the right
                return SwipeDirection.Right;
            }
            else
            {
                // Swipe on the left
                return SwipeDirection.Left;
            }
        }

        if (swipeDirection.y != 0)
        {
            if (swipeDirection.y > 0)
            {
                // Swipe up
                return SwipeDirection.Up;
            }
            else
            {
                // Swipe down
                return SwipeDirection.Down;
            }
        }

        return null;
    }
}
