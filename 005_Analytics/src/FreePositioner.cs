/*
 * Keyboard-driven free-fly positioner. Update reads WASD, Q/E and Shift+S/Shift+W into a bit set
 * and adjusts speed with the plus and minus keys. UpdatePosition then moves the object along its
 * own axes by speed times frame time for each set bit. EnterUpdatePosition snaps the object to the
 * main camera's pose and caches the transform, so it must run before UpdatePosition.
 */
using UnityEngine;

public class FreePositioner : AbstractPositioner 
{
#region Private Const
    private const float DEFAULT_SPEED = 5.0f;
    private const float DELTA_SPEED = 2.5f;
#endregion

#region Private enum
	/// <summary>
	/// Powers of two let held keys combine with | and be tested with &amp;; Q means down and E
	/// means up.
	/// </summary>
	[System.FlagsAttribute]
    private enum WASDFlag {None = 0, W = 1, A = 2, S = 4, D = 8, Q = 32, E = 64}
#endregion

#region Private Members
    private float mMoveSpeed = DEFAULT_SPEED;
    private WASDFlag mKeyDown = WASDFlag.None;
    private Transform mTransform;
#endregion

#region Unity Functions
    public void Update() 
    {
        // Flags are rebuilt every frame, so only keys held this frame count.
        mKeyDown = WASDFlag.None;
        if (Input.GetKey(KeyCode.W))
            mKeyDown |= WASDFlag.W;
        if (Input.GetKey(KeyCode.A))
            mKeyDown |= WASDFlag.A;
        if (Input.GetKey(KeyCode.S))
            mKeyDown |= WASDFlag.S;
        if (Input.GetKey(KeyCode.D))
            mKeyDown |= WASDFlag.D;
        // Shift+S also keeps the S bit, so it moves back and down at once; Shift+W likewise moves
        // forward and up.
        if (Input.GetKey(KeyCode.Q) || (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.S)))
            mKeyDown |= WASDFlag.Q;
        if (Input.GetKey(KeyCode.E) || (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.W)))
            mKeyDown |= WASDFlag.E;

        // Opposite keys held together cancel out, leaving no movement on that axis.
        if ((mKeyDown & WASDFlag.W) == WASDFlag.W && (mKeyDown & WASDFlag.S) == WASDFlag.S)
        {
            mKeyDown &= ~WASDFlag.W;
            mKeyDown &= ~WASDFlag.S;
        }

        if ((mKeyDown & WASDFlag.A) == WASDFlag.A && (mKeyDown & WASDFlag.D) == WASDFlag.D)
        {
            mKeyDown &= ~WASDFlag.A;
            mKeyDown &= ~WASDFlag.D;
        }

        if ((mKeyDown & WASDFlag.Q) == WASDFlag.Q && (mKeyDown & WASDFlag.E) == WASDFlag.E)
        {
            mKeyDown &= ~WASDFlag.Q;
            mKeyDown &= ~WASDFlag.E;
        }

        if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.Plus))
        {
            // Speed changes by 2.5 units per second of holding. No bound is applied, so a negative
            // speed moves opposite to the key pressed.
            mMoveSpeed += DELTA_SPEED * Time.deltaTime;
        }
        else if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.Minus))
        {
            mMoveSpeed -= DELTA_SPEED * Time.deltaTime;
        }       
    }
#endregion

#region Public Functions
    public override void EnterUpdatePosition() 
    {
        // Camera.main needs a camera tagged MainCamera in the scene.
        Transform cameraTransform = Camera.main.transform;

        mTransform = transform;
        mTransform.position = cameraTransform.position;
        mTransform.rotation = cameraTransform.rotation;       
    }

    public override void UpdatePosition() 
    {
        if ((mKeyDown & WASDFlag.W) == WASDFlag.W)
        {
            // Passing mTransform as the relative space moves along the object's local axes.
            mTransform.Translate(0, 0, mMoveSpeed * Time.deltaTime, mTransform);
        }
        if ((mKeyDown & WASDFlag.S) == WASDFlag.S)
        {
            mTransform.Translate(0, 0, -mMoveSpeed * Time.deltaTime, mTransform);
        }
        if ((mKeyDown & WASDFlag.A) == WASDFlag.A)
        {
            mTransform.Translate(-mMoveSpeed * Time.deltaTime, 0, 0, mTransform);
        }
        if ((mKeyDown & WASDFlag.D) == WASDFlag.D)
        {
            mTransform.Translate(mMoveSpeed * Time.deltaTime, 0, 0, mTransform);
        }
        if ((mKeyDown & WASDFlag.Q) == WASDFlag.Q)
        {
            mTransform.Translate(0, -mMoveSpeed * Time.deltaTime, 0, mTransform);
        }
        if ((mKeyDown & WASDFlag.E) == WASDFlag.E)
        {
            mTransform.Translate(0, mMoveSpeed * Time.deltaTime, 0, mTransform);
        }
    }
#endregion
}
