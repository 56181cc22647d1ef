using UnityEngine;

/// <summary>
/// A character that the camera can follow; whatever moves it sets velocity.
/// </summary>
public class CharacterBase : MonoBehaviour
{
	public bool spawned;
	public CameraZone cameraZone;
	public float sightRangeModifier = 1.0f;
	public Vector3 velocity = Vector3.zero;
	public CharacterAnimator animator;
	public CharacterShooter shooter;
	
	void Awake()
	{
		animator = GetComponent<CharacterAnimator>();
		shooter = GetComponent<CharacterShooter>();
	}
}
