/*
 * Trigger volume that, while a Player-tagged character is inside, hands CameraFollow its own
 * distance, height, look-ahead and offset through CharacterBase.cameraZone.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
public class CameraZone : MonoBehaviour 
{
	public float lookToDistance = 0.0f;
	public float cameraDistance = 5.0f;
	public float cameraHeight = 5.0f;
	public Vector3 lookOffset = Vector3.zero;
	
	void Start()
	{
		// Forced to a trigger so characters pass through and the enter and exit callbacks fire.
		GetComponent<Collider>().isTrigger = true;
	}
	
	void OnTriggerEnter(Collider obj)
	{
		if(obj.tag == "Player")
		{
			obj.gameObject.GetComponent<CharacterBase>().cameraZone = this; 
		}
	}
	
	void OnTriggerExit(Collider obj)
	{
		// Only this zone is cleared, so a neighbouring zone entered meanwhile stays.
		if(obj.tag == "Player" && obj.gameObject.GetComponent<CharacterBase>().cameraZone == this)
		{
			obj.gameObject.GetComponent<CharacterBase>().cameraZone = null; 
		}
	}
}
