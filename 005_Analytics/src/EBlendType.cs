/// <summary>
/// How CameraBlender blends a new camera controller in. COUNT is not a blend: AddCameraTransition
/// refuses it.
/// </summary>
public enum EBlendType
{
	CUT,
	CROSSFADE,
	FADE_OUT,
	COUNT
}
