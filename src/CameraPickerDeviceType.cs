/// <summary>
/// The screen class a DeviceCameraPicker keeps its object for.
/// </summary>
public enum CameraPickerDeviceType
{
	IPHONE,
	IPAD
}
