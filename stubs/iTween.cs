// Stands in for the iTween plug-in: a small replacement written from CameraShaker's call alone,
// with only ShakeRotation.
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 amount;
	float time;
	float elapsed;
	Quaternion startRotation;
	
	/// <summary>
	/// Shakes the target's rotation for time seconds by random offsets of up to plus or minus amount
	/// degrees on each axis, dying away over that time, then leaves the rotation as it found it.
	/// </summary>
	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		iTween shake = target.AddComponent<iTween>();
		shake.amount = amount;
		shake.time = time;
		shake.startRotation = target.transform.rotation;
	}
	
	void Update()
	{
		elapsed += Time.deltaTime;
		transform.rotation = startRotation;
		if(elapsed >= time)
		{
			gameObject.components.Remove(this);
			return;
		}
		Vector3 offset = new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z));
		transform.eulerAngles = transform.eulerAngles + offset * (1.0f - elapsed / time);
	}
}
