/*
 * Shakes the main camera through iTween if it is within range of this object; a range of 0 means
 * any distance.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour 
{
	public Vector3 shakeAmount;
	public float time = 0.4f;
	public float range = 50;
	
	public void StartShake()
	{
		if(Vector3.Distance(transform.position, Camera.main.transform.position) < range || range == 0)
		{
			iTween.ShakeRotation(Camera.main.gameObject, shakeAmount, time);
		}
	}
}
