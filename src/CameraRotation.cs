/// <summary>
/// The side of the target that the angled camera looks from.
/// </summary>
public enum CameraRotation
{
	FORWARD,
	BACK,
	LEFT,
	RIGHT
}
