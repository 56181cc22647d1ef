/*
 * At start, either fits the camera viewport to the 960x640 design aspect with centred bars, or,
 * when crop is off, picks an orthographic size by screen width.
 */
using UnityEngine;

public class DeviceCameraResizer : MonoBehaviour 
{
	public Camera cam;
	public float originalScreenWidth = 960;
	public float originalScreenHeight = 640;
	public bool crop = true;
	public float iPhoneSize = 8.375f;
	public float iPadSize = 10.0f;
	
	void Start()
	{
		if(crop)
		{
			float wScale = originalScreenWidth / Screen.width;
			float hScale = originalScreenHeight / Screen.height;
			
			// For example, at 1024x768 wScale 0.9375 exceeds hScale 0.833, so the height fraction
			// is 640*(1024/960)/768 = 0.889 and the view starts 0.056 from the bottom.
			if(wScale > hScale)
			{
				float targetHeight = originalScreenHeight * (Screen.width/originalScreenWidth) / Screen.height;
				cam.rect = new Rect(0, (1.0f - targetHeight)/2.0f, 1.0f, targetHeight);
			}
			else
			{
				float targetWidth = originalScreenWidth * (Screen.height/originalScreenHeight) / Screen.width;
				cam.rect = new Rect((1.0f - targetWidth)/2.0f, 0, targetWidth, 1.0f);
			}
		}
		else
		{
			if(Screen.width <= 960)
			{
				cam.orthographicSize = iPhoneSize;
			}
			else
			{
				cam.orthographicSize = iPadSize;
			}
		}
	}
}
