/*
 * Static helpers that convert between vertical and horizontal camera field of view, and derive a
 * field of view from sensor size and focal length.
 */
using UnityEngine;

public static class CameraUtil 
{
	public static float GetHorizFOV(Camera aCam) 
	{
		return GetHorizFOV(aCam.fieldOfView, aCam.aspect);
	}
	
	public static float GetHorizFOV(float aFieldOfViewInDeg, float aAspectRatio) 
	{
		float vertFOVInRad = aFieldOfViewInDeg * Mathf.Deg2Rad;
		// Despite its name, this holds the tangent of half the vertical FOV; scaling it by the
		// aspect ratio gives the tangent of half the horizontal FOV. Example: 60° at 16/9 gives
		// tan 30° ≈ 0.577, times 1.778 ≈ 1.026, atan ≈ 45.7°, doubled ≈ 91.5°.
		float halfVertFOVInRad = Mathf.Tan(vertFOVInRad * 0.5f);
		float horizFOVInRad = Mathf.Atan(halfVertFOVInRad * aAspectRatio) * 2;
		float horizFOVInDeg = horizFOVInRad * Mathf.Rad2Deg;
		
		return horizFOVInDeg;
	}
	
	public static float GetHalfHorizFOV(Camera aCam) 
	{
		return GetHorizFOV(aCam) * 0.5f;
	}
	
	public static float GetVerticalFOV(float aHorizontalFOVInDeg, float aAspectRatio)
	{
		float horiFOVInRad = aHorizontalFOVInDeg * Mathf.Deg2Rad;
		float vertFOVInRad = 2f * Mathf.Atan( Mathf.Tan(horiFOVInRad / 2) * (1.0f / aAspectRatio) );
		return vertFOVInRad * Mathf.Rad2Deg;
	}
	
	/// <summary>
	/// Returns radians, unlike the degree-based helpers above; width and focal length must be in
	/// the same unit.
	/// </summary>
	public static float FocalLengthToHorizFOV(float aWidth, float aFocalLength)
	{
		return 2.0f * Mathf.Atan(0.5f * aWidth / aFocalLength);
	}

	public static float FocalLengthToVertFOV(float aHeight, float aFocalLength)
	{
		return 2.0f * Mathf.Atan(0.5f * aHeight / aFocalLength);
	}
}
