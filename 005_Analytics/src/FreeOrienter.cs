/*
 * Mouse-driven orienter: Update samples mouse deltas each frame, UpdateOrientation later applies
 * them as pitch and yaw, and the cursor stays locked from entry until the transition out starts.
 */
using UnityEngine;

public class FreeOrienter : AbstractOrienter
{
    private const float ROT_SPEED = 120;
    private const float DELTA_ROT = 5f;
    private float mRotSpeed = ROT_SPEED;
    float mMouseX;
    float mMouseY;
    Transform mTransform;

    public void Awake()
    {
        mTransform = transform;
    }

    public void Update()
    {
        if (Input.GetKey(KeyCode.Plus) || Input.GetKey(KeyCode.KeypadPlus))
        {
            // Speed changes by DELTA_ROT per second held, so holding plus for 2 s raises 120 to
            // 130.
            mRotSpeed += DELTA_ROT * Time.deltaTime;
        }
        else if (Input.GetKey(KeyCode.Minus) || Input.GetKey(KeyCode.KeypadMinus))
        {
            mRotSpeed -= DELTA_ROT * Time.deltaTime;
        }

        mMouseX = Input.GetAxis("Mouse X") * (mRotSpeed * Time.deltaTime);
        mMouseY = Input.GetAxis("Mouse Y") * (mRotSpeed * Time.deltaTime);
    }

    public override void EnterUpdateOrientation()
    {
        Screen.lockCursor = true;
    }

    public override void UpdateOrientation()
    {
        mTransform.Rotate(-mMouseY, mMouseX, 0);
        // Subtracting the current roll keeps the camera level after the pitch and yaw rotation.
        mTransform.Rotate(0, 0, -mTransform.eulerAngles.z);
    }

    public override void OnStartTransitionOut()
    {
        Screen.lockCursor = false;
    }


}
