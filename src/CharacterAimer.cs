/*
 * Turns the character's space transform toward the aim direction each Update, easing toward the
 * movement direction when nothing aims, and switches the aim animation and laser to match.
 * LateUpdate separately steers and stretches a grenade arrow between EnableGrenadeArrow and
 * DisableGrenadeArrow, using the direction and magnitude supplied by SetGrenadeArrowDirection.
 */
using UnityEngine;

public class CharacterAimer : MonoBehaviour 
{
	public Transform space;
	public Transform spine;
	public Vector3 target;
	public bool overrideAim;
	
	protected CharacterBase character;
	
	//Arrow stuffs
	public GameObject grenadeArrow;
	protected float initialGrenadeArrowYRot;
	protected float initialGrenadeArrowZScale;
	protected bool updateGrenadeArrow;
	protected Vector3 grenadeDirection;
	protected float grenadeMagnitude;
	protected Vector3 currentGrenadeDirection;
	
	//Setters
	public Vector3 aimDirection = Vector3.zero;
	public float aimDistance = 3.0f;
	
	//Internals
	public Vector3 currentAimDireciton = Vector3.zero;
	public Vector3 overrideAimDirection = Vector3.zero;
	public float defaultAimDamp = 1.0f;
	public float arrowDamp = 12.0f;
	protected Vector3 lastMoveDirection = Vector3.zero;
	public float minArrowMagnitudeScale = 1.0f;
	public float maxArrowMagnitudeScale = 2.0f;
	
	void Start()
	{
		target = transform.forward;
		character = GetComponent<CharacterBase>();
		if(grenadeArrow != null)
		{
			initialGrenadeArrowYRot = grenadeArrow.transform.localEulerAngles.y;
			initialGrenadeArrowZScale = grenadeArrow.transform.localScale.z;
			grenadeArrow.SetActiveRecursively(false);
		}
	}
	
	void Update() 
	{		
		// An override replaces any aimDirection set by callers this frame.
		if(overrideAim)
			aimDirection = overrideAimDirection;
		
		// With no aim input while moving, the aim eases from the last facing toward velocity by
		// defaultAimDamp * deltaTime.
		if(aimDirection == Vector3.zero && character.velocity != Vector3.zero)
		{
			character.animator.StopAim();
			aimDirection = Vector3.Slerp(currentAimDireciton, character.velocity, defaultAimDamp * Time.deltaTime);
			
			character.shooter.HideLaser();
		}
		else if(aimDirection != Vector3.zero)
		{
			character.animator.Aim();
			if(character.shooter.gun != null)
			{
				if(character.shooter.gun.hasLaser == true)
					character.shooter.DrawLaser();
			}
		}
		
		// aimAngle is the signed yaw between the space's forward and the aim direction, taken in
		// its local x-z plane, so one RotateAround about world up lines the two up.
		Vector3 spaceDir = space.transform.InverseTransformDirection(aimDirection);
		float aimAngle = Mathf.Atan2(spaceDir.x, spaceDir.z);
		
		space.transform.RotateAround(Vector3.up, aimAngle);
		// Stored as the starting point for next frame's easing.
		currentAimDireciton = space.transform.forward;
	}
	
	void LateUpdate()
	{
		if(updateGrenadeArrow == true)
		{
			// On the frame the arrow appears, its direction is snapped so it does not swing in
			// from a stale one.
			if(grenadeArrow.active == false)
			{
				currentGrenadeDirection = grenadeDirection;
				grenadeArrow.SetActiveRecursively(true);
			}
				
			currentGrenadeDirection = Vector3.Slerp(currentGrenadeDirection, grenadeDirection, arrowDamp * Time.deltaTime);
			
			Vector3 spaceDir = grenadeArrow.transform.InverseTransformDirection(currentGrenadeDirection);
			float aimAngle = Mathf.Atan2(spaceDir.x, spaceDir.z);
			
			grenadeArrow.transform.RotateAround(Vector3.up, aimAngle);
			
			Vector3 nScale = grenadeArrow.transform.localScale;
			// Length scales between the min and max factors by magnitude: with 1 and 2 and a
			// magnitude of 0.5, the z scale becomes 1.5 times its initial value.
			nScale.z = initialGrenadeArrowZScale * (minArrowMagnitudeScale + ((maxArrowMagnitudeScale - minArrowMagnitudeScale) * grenadeMagnitude));
			grenadeArrow.transform.localScale = nScale;
		}
	}
	
	public void ResetAim()
	{
		space.transform.RotateAround(Vector3.up, 0);
	}
	
	public void EnableGrenadeArrow()
	{
		updateGrenadeArrow = true;
	}
	
	public void SetGrenadeArrowDirection(Vector3 gDirection, float gMag)
	{
		grenadeDirection = gDirection;
		grenadeMagnitude = gMag;
	}
	
	public void DisableGrenadeArrow()
	{
		grenadeArrow.SetActiveRecursively(false);
		updateGrenadeArrow = false;
	}
	
	void OnDrawGizmos()
	{
		if(space != null)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(space.transform.position, space.transform.position + space.forward);
		}
	}
}
