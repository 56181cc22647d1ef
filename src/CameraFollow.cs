/*
 * Drives a follow camera for one CharacterBase in LateUpdate, in one of four framing modes chosen
 * by mode and rotation. Each frame it first eases distance, height, look-ahead and look offset
 * toward one of three sources: the close-follow settings, the target's CameraZone, or this
 * component's own fields. It then hands these values to one of the placement methods. The
 * newTarget flag is raised by SetTarget and cleared at the end of LateUpdate, and while it is set
 * every stage snaps for one frame instead of easing. When the target is missing or unspawned, a
 * random spawned character from NetworkController is picked instead.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it points at the live instance or is null.
	/// </summary>
	public static CameraFollow instance;
	
	public CameraMode mode = CameraMode.ANGLED_LOOK;
	public float cameraHeight = 10.0f;
	public float cameraDistance = 2.0f;
	public float followDamp = 0.5f;
	public float lookDamp = 6.0f;	
	public float weaponDistanceDamp = 1.0f;
	public Vector3 lookOffset = new Vector3(0, 0, -1);
	public float lookToDistance = 1.0f;
	public float lookToDamp = 1.0f;
	public GameObject audioListenerContainer;
	protected Vector3 extraOffset = Vector3.zero;
	public float audioListenerDistance = 10.0f;
	public CharacterBase target;
	public Transform targetTransform;
	public Transform cameraTransform;
	public CameraRotation rotation;
	public Vector3 currentTargetPosition;
	public Vector3 currentLookPosition;
	public Vector3 topDownRotation = new Vector3(90, 0, 0);
	public float maxTargetPosition = 15.0f;
	public float cameraDistanceDamp = 0.5f;

	public bool closeFollow;
	public float closeFollowDistance = 7.0f;
	public float closeFollowHeight = 7.0f;
	public Vector3 closeFollowOffset = new Vector3(3, 0, 0);
	
	/// <summary>
	/// Smoothed working values read by the placement methods; they ease toward whichever settings
	/// source LateUpdate picks.
	/// </summary>
	protected float currentCameraDistance;
	protected float currentCameraHeight;
	protected float currentLookToDistance;
	protected Vector3 currentLookOffset;
	
	protected bool searchingForNewTarget;
	/// <summary>
	/// Raised by SetTarget and lowered after one LateUpdate pass; while set, settings, position and
	/// rotation snap straight to their goals instead of gliding over from the old target.
	/// </summary>
	protected bool newTarget;
	
	protected void Awake()
	{
		instance = this;
	}
	
	protected void OnDestroy()
	{
		instance = null;
	}
	
	protected void Start()
	{
		currentCameraDistance = cameraDistance;
		// Overwrites any inspector value with this object's own transform, which is the one the
		// placement methods move.
		cameraTransform = transform;
	}
	
	public void SetTarget(CharacterBase nTarget)
	{
		// A null or unspawned character is ignored and the current target is kept.
		if(nTarget != null && nTarget.spawned)
		{
			newTarget = true;
			target = nTarget;
			targetTransform = nTarget.transform;
		}
	}
	
	void LateUpdate()
	{
		// Without a live target, the listener holder is parked at the world origin and the camera
		// does not move this frame.
		if(target == null || (target != null && target.spawned == false))
		{
			if(!searchingForNewTarget)
				SearchForTarget();
			audioListenerContainer.transform.position = Vector3.zero;
			return;
		}
		
		// Settings source, in priority order: close follow first, then the target's CameraZone
		// (only in the two angled modes), then this component's own fields.
		if(closeFollow)
		{
			if(newTarget)
			{
				currentCameraDistance = closeFollowDistance;
				currentCameraHeight = closeFollowHeight;
				currentLookToDistance = 0.0f;
				currentLookOffset = closeFollowOffset;
			}
			else
			{
				// Each value moves a fraction cameraDistanceDamp * smoothDeltaTime of the
				// remaining gap per frame. With damp 0.5 and a 0.02 s frame that is 1%, so a
				// distance of 2 heading for 7 becomes 2.05 on the first frame.
				if(closeFollowDistance != currentCameraDistance)
					currentCameraDistance = Mathf.Lerp(currentCameraDistance, closeFollowDistance, cameraDistanceDamp * Time.smoothDeltaTime);
				if(closeFollowHeight != currentCameraHeight)	
					currentCameraHeight = Mathf.Lerp(currentCameraHeight, closeFollowHeight, cameraDistanceDamp * Time.smoothDeltaTime);
				if(currentLookToDistance != 0.0f)				
					currentLookToDistance = Mathf.Lerp(currentLookToDistance, 0.0f, cameraDistanceDamp * Time.smoothDeltaTime);
				if(closeFollowOffset != currentLookOffset)	
					currentLookOffset = Vector3.Lerp(currentLookOffset, closeFollowOffset, cameraDistanceDamp * Time.smoothDeltaTime);
			}
		}
		else
		{
			// Zone values are eased every frame without equality checks; a Lerp toward an equal
			// value leaves it unchanged.
			if(target.cameraZone != null && (mode == CameraMode.ANGLED || mode == CameraMode.ANGLED_LOOK))
			{
				CameraZone zone = target.cameraZone;
				
				if(newTarget)
				{
					currentCameraDistance = zone.cameraDistance;
					currentCameraHeight = zone.cameraHeight;
					currentLookToDistance = zone.lookToDistance;
					currentLookOffset = zone.lookOffset;
				}
				else
				{
					currentCameraDistance = Mathf.Lerp(currentCameraDistance, zone.cameraDistance, cameraDistanceDamp * Time.smoothDeltaTime);
					currentCameraHeight = Mathf.Lerp(currentCameraHeight, zone.cameraHeight, cameraDistanceDamp * Time.smoothDeltaTime);									
					currentLookToDistance = Mathf.Lerp(currentLookToDistance, zone.lookToDistance, cameraDistanceDamp * Time.smoothDeltaTime);
					currentLookOffset = Vector3.Lerp(currentLookOffset, zone.lookOffset, cameraDistanceDamp * Time.smoothDeltaTime);
				}
			}
			else
			{
				if(newTarget)
				{
					currentCameraDistance = cameraDistance;
					currentCameraHeight = cameraHeight;
					currentLookToDistance = lookToDistance;
					currentLookOffset = lookOffset;
				}
				else
				{
					if(cameraDistance != currentCameraDistance)
						currentCameraDistance = Mathf.Lerp(currentCameraDistance, cameraDistance, cameraDistanceDamp * Time.smoothDeltaTime);
					if(cameraHeight != currentCameraHeight)
						currentCameraHeight = Mathf.Lerp(currentCameraHeight, cameraHeight, cameraDistanceDamp * Time.smoothDeltaTime);
					if(lookToDistance != currentLookToDistance)
						currentLookToDistance = Mathf.Lerp(currentLookToDistance, lookToDistance, cameraDistanceDamp * Time.smoothDeltaTime);
					if(lookOffset != currentLookOffset)
						currentLookOffset = Vector3.Lerp(currentLookOffset, lookOffset, cameraDistanceDamp * Time.smoothDeltaTime);
				}
			}
		}
		
		// The audio listener holder rides audioListenerDistance above the target, not at the
		// camera.
		audioListenerContainer.transform.position = targetTransform.position + (Vector3.up*audioListenerDistance);
			
		// Close follow always uses the plain angled framing, whatever mode says.
		if(closeFollow)
		{
			AngledCamera();
			newTarget = false;
			return;
		}
		
		switch(mode)
		{
			case CameraMode.ANGLED:
				AngledCamera();
				break;
			case CameraMode.ANGLED_LOOK:
				AngledLookCamera();
				break;
			case CameraMode.TOP_DOWN:
				TopDownCamera();
				break;
			case CameraMode.TOP_DOWN_LOOK:
				TopDownLookCamera();
				break;
		}
		// Lowered only after placement, so the placement method still sees the snap request.
		newTarget = false;
	}
	
	/// <summary>
	/// Places the camera at a fixed world-axis offset from the target and aims it at the target
	/// plus the look offset. Height and distance scale with sightRangeModifier: a target at the
	/// origin with height 10, distance 2, modifier 1 and FORWARD gives (0, 10, -2), and modifier
	/// 1.5 gives (0, 15, -3).
	/// </summary>
	protected void AngledCamera()
	{		
		float height = targetTransform.position.y + (currentCameraHeight * target.sightRangeModifier);
		Vector3 targetPos = Vector3.zero;
		
		switch(rotation)
		{
			case CameraRotation.FORWARD:
				targetPos = new Vector3(targetTransform.position.x, height, (targetTransform.position.z - (currentCameraDistance * target.sightRangeModifier)));
				break;
			case CameraRotation.BACK:
				targetPos = new Vector3(targetTransform.position.x, height, (targetTransform.position.z + (currentCameraDistance * target.sightRangeModifier)));
				break;
			case CameraRotation.LEFT:
				targetPos = new Vector3((targetTransform.position.x - (currentCameraDistance * target.sightRangeModifier)), height, targetTransform.position.z);
				break;
			case CameraRotation.RIGHT:
				targetPos = new Vector3((targetTransform.position.x + (currentCameraDistance * target.sightRangeModifier)), height, targetTransform.position.z);
				break;
		}
		
		Vector3 fwd = targetTransform.position + currentLookOffset;
		// For a new target, position and rotation are set outright.
		if(newTarget)
		{
			currentLookPosition = fwd;
			currentTargetPosition = targetPos;
			cameraTransform.position = currentTargetPosition;
			cameraTransform.rotation = Quaternion.LookRotation(currentLookPosition - cameraTransform.position);
		}
		else
		{
			currentLookPosition = Vector3.Lerp(currentTargetPosition, fwd, Time.smoothDeltaTime * followDamp);
			// Position eases from the camera's actual position toward targetPos by followDamp *
			// smoothDeltaTime each frame.
			currentTargetPosition = Vector3.Lerp(cameraTransform.position, targetPos, Time.smoothDeltaTime * followDamp);
			cameraTransform.position = currentTargetPosition;
			Quaternion newRot = Quaternion.LookRotation(currentLookPosition - cameraTransform.position);
			// Rotation also eases by followDamp here, unlike AngledLookCamera.
			cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, newRot, Time.smoothDeltaTime * followDamp);
		}
	}
	
	/// <summary>
	/// Same placement as AngledCamera, but the aim point is pushed currentLookToDistance ahead
	/// along the target's facing, so the view leads where the character is turned.
	/// </summary>
	protected void AngledLookCamera()
	{
		float height = targetTransform.position.y + (currentCameraHeight * target.sightRangeModifier);
		Vector3 targetPos = Vector3.zero;
			
		switch(rotation)
		{
			case CameraRotation.FORWARD:
				targetPos = new Vector3(targetTransform.position.x, height, (targetTransform.position.z - (currentCameraDistance * target.sightRangeModifier)));
				break;
			case CameraRotation.BACK:
				targetPos = new Vector3(targetTransform.position.x, height, (targetTransform.position.z + (currentCameraDistance * target.sightRangeModifier)));
				break;
			case CameraRotation.LEFT:
				targetPos = new Vector3((targetTransform.position.x - (currentCameraDistance * target.sightRangeModifier)), height, targetTransform.position.z);
				break;
			case CameraRotation.RIGHT:
				targetPos = new Vector3((targetTransform.position.x + (currentCameraDistance * target.sightRangeModifier)), height, targetTransform.position.z);
				break;
		}
		
		Vector3 look = (targetTransform.forward*currentLookToDistance);
		Vector3 fwd = targetTransform.position + currentLookOffset + look;
		if(newTarget)
		{
			currentLookPosition = fwd;
			currentTargetPosition = targetPos;
			cameraTransform.position = currentTargetPosition;
			cameraTransform.rotation = Quaternion.LookRotation(currentLookPosition - cameraTransform.position);
		}
		else
		{
			currentLookPosition = Vector3.Lerp(currentTargetPosition, fwd, Time.smoothDeltaTime * followDamp);
			currentTargetPosition = Vector3.Lerp(cameraTransform.position, targetPos, Time.smoothDeltaTime * followDamp);
			cameraTransform.position = currentTargetPosition;
			Quaternion newRot = Quaternion.LookRotation(currentLookPosition - cameraTransform.position);
			// Rotation eases by lookDamp, which defaults higher than followDamp, so the view turns
			// faster than it travels.
			cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, newRot, Time.smoothDeltaTime * lookDamp);
		}
	}
	
	/// <summary>
	/// Puts the camera straight above the target, shifted by currentLookOffset, with the fixed
	/// topDownRotation; the default (90, 0, 0) points it straight down.
	/// </summary>
	protected void TopDownCamera()
	{			
		float height = targetTransform.position.y + (currentCameraHeight * target.sightRangeModifier);
		Vector3 targetPos = new Vector3(targetTransform.position.x, height, targetTransform.position.z);

		targetPos += currentLookOffset;
		
		if(newTarget)
		{
			currentTargetPosition = targetPos;
			
			cameraTransform.eulerAngles = topDownRotation;
			cameraTransform.position = currentTargetPosition; 
		}
		else
		{
			currentTargetPosition = Vector3.Lerp(cameraTransform.position, targetPos, Time.smoothDeltaTime * followDamp);
					
			cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, Quaternion.Euler(topDownRotation), Time.smoothDeltaTime * lookDamp);
			cameraTransform.position = currentTargetPosition;
		}
	}
	
	/// <summary>
	/// Like TopDownCamera, but centred on a spot ahead of the target's facing. Smoothing happens in
	/// two stages: the look point chases that spot by lookDamp, then the camera chases the look
	/// point by followDamp. With the defaults of 6 and 0.5, the framing settles on the lead quickly
	/// while the camera drifts after it.
	/// </summary>
	protected void TopDownLookCamera()
	{
		float height = targetTransform.position.y + (currentCameraHeight * target.sightRangeModifier);
		Vector3 targetPos = new Vector3(targetTransform.position.x, height, targetTransform.position.z);

		Vector3 look = (targetTransform.forward*currentLookToDistance) + currentLookOffset;
		
		if(newTarget)
		{
			currentLookPosition = targetPos + look;
			currentTargetPosition = currentLookPosition;
			
			cameraTransform.eulerAngles = topDownRotation;
			cameraTransform.position = currentTargetPosition; 
		}
		else
		{
			currentLookPosition = Vector3.Lerp(currentLookPosition, (targetPos + look), Time.smoothDeltaTime * lookDamp);
			currentTargetPosition = Vector3.Lerp(cameraTransform.position, currentLookPosition, Time.smoothDeltaTime * followDamp);
					
			cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, Quaternion.Euler(topDownRotation), Time.smoothDeltaTime * lookDamp);
			cameraTransform.position = currentTargetPosition;
		}
	}
	
	/// <summary>
	/// Runs SwitchingTargets as a coroutine on this component, so the switch is lost if this object
	/// is deactivated or destroyed before the delay ends.
	/// </summary>
	public void SwitchTarget(CharacterBase nTarget, float delay, bool close)
	{
		StartCoroutine(SwitchingTargets(nTarget, delay, close));
	}
	
	public IEnumerator SwitchingTargets(CharacterBase nTarget, float delay, bool close)
	{
		yield return new WaitForSeconds(delay);
		
		// closeFollow changes even when SetTarget rejects nTarget as null or unspawned.
		closeFollow = close;
		SetTarget(nTarget);
	}
	
	/// <summary>
	/// Does nothing when the controller is absent or no characters are spawned; the integer
	/// Random.Range excludes its upper bound, so every list index can be drawn.
	/// </summary>
	public void SearchForTarget()
	{
		if(NetworkController.instance != null && NetworkController.instance.spawnedCharacters.Count > 0)
			SetTarget(NetworkController.instance.spawnedCharacters[Random.Range(0, NetworkController.instance.spawnedCharacters.Count)]);
	}
}
