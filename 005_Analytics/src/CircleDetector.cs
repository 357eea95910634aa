/*
 * Tracks a held mouse button as rotation around the CaptureArea pivot, adding up the signed angle
 * between successive pointer directions and reporting completed turns through the overridable
 * OnCircleCompleted. Update owns all state. A new press resets the tally, and each held frame adds
 * the step angle. Whole turns are then banked and removed from the running angle.
 */
using UnityEngine;

public class CircleDetector : MonoBehaviour
{
    public RectTransform CaptureArea;

    private bool m_MotionStarted = false;

    private Vector2 m_PrevVector;
    /// <summary>
    /// Degrees in one turn; the running angle is divided by it and reduced modulo it.
    /// </summary>
    private float m_FullCircleValue = 360.0f;

    /// <summary>
    /// Running signed angle in degrees since the press or the last banked turn; clockwise steps add
    /// and counterclockwise steps subtract.
    /// </summary>
    float mMotionAngularMotion = 0;
    /// <summary>
    /// Net whole turns in this press, so turns in opposite directions cancel and the value can go
    /// negative.
    /// </summary>
    int mNumberOfMotions = 0;

    protected virtual void Start()
    {
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (!m_MotionStarted)
            {
                m_PrevVector = GetMousePosition(CaptureArea);
                // Only direction matters, so positions are normalized; the dot product of two unit
                // vectors is then the cosine of the angle between them.
                m_PrevVector.Normalize();
                m_MotionStarted = true;
                mMotionAngularMotion = 0f;
                mNumberOfMotions = 0;
            }
            else
            {
                Vector2 newVector = GetMousePosition(CaptureArea);

                newVector.Normalize();

                float cosAngle = Vector2.Dot(m_PrevVector, newVector);

                float rawAngle = Mathf.Acos(cosAngle);

                // Rounding can push the dot product just past 1 or -1, where Acos returns NaN;
                // such a step counts as no rotation.
                if (float.IsNaN(rawAngle))
                {
                    rawAngle = 0.0f;
                }

                float angle = rawAngle * Mathf.Rad2Deg;

                Vector3 cross = Vector3.Cross(m_PrevVector, newVector);

                // For two vectors in the plane, the cross product's z is positive when the turn
                // from the old direction to the new one is counterclockwise, which is counted as
                // negative.
                if (cross.z > 0)
                {
                    angle = -angle;
                }

                mMotionAngularMotion += angle;

                m_PrevVector = newVector;

                float number_of_motion = mMotionAngularMotion / m_FullCircleValue;
                int floorNb = 0;
                // Truncates toward zero so both directions bank only full turns: 725 gives 2.01,
                // floor 2, leaving 5; -370 gives -1.03, ceil -1, leaving -10 because C# % keeps
                // the dividend's sign.
                if (number_of_motion > 0.0f)
                {
                    floorNb = Mathf.FloorToInt(number_of_motion);
                }
                else
                {
                    floorNb = Mathf.CeilToInt(number_of_motion);
                }

                if (floorNb != 0)
                {
                    mNumberOfMotions += floorNb;
                    mMotionAngularMotion = mMotionAngularMotion % m_FullCircleValue;
                    // Fires once per frame even when that frame banks more than one turn.
                    OnCircleCompleted();
                }
            }
        }
        else if (m_MotionStarted)
        {
            // Release only ends the gesture; the counters keep their values until the next press
            // resets them.
            m_MotionStarted = false;
        }
    }

    protected virtual void OnCircleCompleted()
    {
    }

	protected Vector2 GetMousePosition (RectTransform aRectTransform)
	{
		// The local point is relative to the rectangle's pivot, so that pivot is the centre the
		// rotation is measured around.
		Vector2 localPoint;

		Camera cam = Camera.main;

		// Prefer the camera tagged "UI" over the main camera when there is one
		foreach( Camera eachCam in Camera.allCameras )
		{
			if( eachCam.tag == "UI" )
			{
				cam = eachCam;
				break;
			}
		}

		// Convert the click to a local point in the given rectangle
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			aRectTransform, Input.mousePosition, cam, out localPoint);

		return localPoint;
	}
}
