/// <summary>
/// How CameraFollow places the camera: at an angle or straight down, with or without looking ahead.
/// </summary>
public enum CameraMode
{
	ANGLED,
	ANGLED_LOOK,
	TOP_DOWN,
	TOP_DOWN_LOOK
}
