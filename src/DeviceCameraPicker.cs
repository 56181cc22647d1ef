/*
 * Keeps this object active only when the screen class matches device: a width up to 960 counts as
 * IPHONE, and anything wider as IPAD.
 */
using UnityEngine;

public class DeviceCameraPicker : MonoBehaviour 
{
	public CameraPickerDeviceType device;
	
	void Start()
	{
		CameraPickerDeviceType dType = CameraPickerDeviceType.IPAD;
		if(Screen.width <= 960)
			dType = CameraPickerDeviceType.IPHONE;
		
		if(dType != device)
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
