/*
 * Builds a scene in code and runs it through Engine.Step, printing what the camera and the
 * player's aimer do. Order matters here. The Network Controller must wake before Spawn adds to its
 * instance's list, and any field a script reads in Start must be set before the first Step, since
 * that is where Start runs. Each frame the host moves the player first, then steps, then reads the
 * results.
 */
using UnityEngine;
using System;

/// <summary>
/// The start: does the host's part, building in code the scene that a Unity scene would hold, then
/// running frames at a fixed step while the player walks through a camera zone. Optional arguments:
/// screen width, height and camera mode.
/// </summary>
public static class Program
{
	/// <summary>
	/// Seconds per frame; 50 frames make one second, so frame × step is the printed time, and the
	/// tests step by the same value.
	/// </summary>
	public const float step = 0.02f;
	
	public static void Main(string[] args)
	{
		if(args.Length >= 2)
		{
			Screen.width = int.Parse(args[0]);
			Screen.height = int.Parse(args[1]);
		}
		CameraFollow follow = MakeCamera();
		if(args.Length >= 3)
			follow.mode = Enum.Parse<CameraMode>(args[2]);
		// Must come before Spawn: its Awake, sent inside AddComponent, sets the
		// NetworkController.instance that Spawn adds characters to.
		new GameObject("Network Controller").AddComponent<NetworkController>();
		CharacterBase player = Spawn("Player", Vector3.zero, true);
		CharacterBase other = Spawn("Other", new Vector3(20, 0, 0), false);
		CharacterAimer aimer = player.GetComponent<CharacterAimer>();
		// Under Engine's box test, this 6-deep box and the player's unit box overlap while their Z
		// distance is under 3.5, which is roughly z 6.6 to 13.4 of the walk.
		CameraZone zone = new GameObject("Camera Zone").AddComponent<CameraZone>();
		zone.transform.position = new Vector3(0, 0, 10);
		zone.transform.localScale = new Vector3(6, 4, 6);
		CameraShaker shaker = new GameObject("Camera Shaker").AddComponent<CameraShaker>();
		shaker.shakeAmount = new Vector3(5, 5, 0);
		Picker(CameraPickerDeviceType.IPHONE);
		Picker(CameraPickerDeviceType.IPAD);
		
		// The first Step runs every Start before SetTarget, so the search line shows the target
		// CameraFollow picked by itself.
		Engine.Step(step);
		Console.WriteLine("search: listener at {0}, took {1}", follow.audioListenerContainer.transform.position, follow.target.gameObject.name);
		follow.SetTarget(player);
		for(int frame = 1; frame <= 200; frame++)
		{
			// The player walks along +Z through the zone, aiming to the right for the first second.
			player.velocity = new Vector3(0, 0, 5);
			// Each frame adds 0.1 to z, and it is set before the Step so that Update sees the new
			// position.
			player.transform.position = player.transform.position + player.velocity * step;
			// Transforms have no parents, so the aim space is copied to the player's position by
			// hand.
			aimer.space.position = player.transform.position;
			aimer.aimDirection = frame <= 50 ? new Vector3(1, 0, 0) : Vector3.zero;
			if(frame == 20)
				shaker.StartShake();
			if(frame == 60)
			{
				aimer.EnableGrenadeArrow();
				aimer.SetGrenadeArrowDirection(new Vector3(-1, 0, 0), 0.5f);
			}
			if(frame == 90)
				aimer.DisableGrenadeArrow();
			if(frame == 150)
				follow.SwitchTarget(other, 0.5f, true);
			Engine.Step(step);
			
			// Reports read state after the Step, so frame 21 shows the shake begun at frame 20.
			if(frame == 21)
				Console.WriteLine("shake: camera facing {0} while shaking", follow.transform.forward);
			if(frame == 61 || frame == 91)
				Console.WriteLine("grenade arrow: shown {0}, facing {1}, length {2}", aimer.grenadeArrow.active, aimer.grenadeArrow.transform.forward, aimer.grenadeArrow.transform.localScale.z);
			if(frame % 25 == 0)
			{
				Console.WriteLine("t={0:F1} {1}{2}: camera {3} facing {4}, listener {5}, target {6}", frame * step, follow.mode, follow.closeFollow ? " close" : "",
					follow.transform.position, follow.transform.forward, follow.audioListenerContainer.transform.position, follow.target.gameObject.name);
				Console.WriteLine("      player at {0}, zone {1}, aim {2} aiming {3}, laser {4}", player.transform.position, player.cameraZone != null,
					aimer.space.forward, player.animator.aiming, player.shooter.laser.active);
			}
		}
		// Engine clears Gizmos.lines before each OnDrawGizmos pass, so these are the last frame's
		// lines only.
		Console.WriteLine("gizmo: {0} lines, the first from {1} to {2}", Gizmos.lines.Count, Gizmos.lines[0].from, Gizmos.lines[0].to);
		Camera camera = follow.GetComponent<Camera>();
		Console.WriteLine("screen {0}x{1}: camera rect ({2:F3}, {3:F3}, {4:F3}, {5:F3}), orthographic size {6}", Screen.width, Screen.height,
			camera.rect.x, camera.rect.y, camera.rect.width, camera.rect.height, camera.orthographicSize);
		foreach(GameObject obj in Engine.objects)
		{
			if(obj.GetComponent<DeviceCameraPicker>() != null)
				Console.WriteLine("picker {0}: active {1}", obj.name, obj.active);
		}
	}
	
	/// <summary>
	/// The Main Camera: Camera, CameraFollow with its audio listener object, DeviceCameraResizer.
	/// </summary>
	public static CameraFollow MakeCamera()
	{
		GameObject obj = new GameObject("Main Camera");
		obj.tag = "MainCamera";
		Camera camera = obj.AddComponent<Camera>();
		CameraFollow follow = obj.AddComponent<CameraFollow>();
		follow.audioListenerContainer = new GameObject("Audio Listener");
		obj.AddComponent<DeviceCameraResizer>().cam = camera;
		return follow;
	}
	
	/// <summary>
	/// A spawned character tagged Player with a collider and the parts that CharacterAimer uses;
	/// with a laser gun and a grenade arrow when armed.
	/// </summary>
	public static CharacterBase Spawn(string name, Vector3 position, bool armed)
	{
		GameObject obj = new GameObject(name);
		obj.tag = "Player";
		obj.transform.position = position;
		obj.AddComponent<BoxCollider>();
		// CharacterBase.Awake fetches the animator and shooter with GetComponent as soon as it is
		// added, so both must be added before it.
		obj.AddComponent<CharacterAnimator>();
		CharacterShooter shooter = obj.AddComponent<CharacterShooter>();
		CharacterBase character = obj.AddComponent<CharacterBase>();
		CharacterAimer aimer = obj.AddComponent<CharacterAimer>();
		aimer.space = new GameObject(name + " Space").transform;
		aimer.space.position = position;
		// Unarmed characters keep gun, laser and grenade arrow null; DrawLaser and HideLaser skip
		// a null laser.
		if(armed)
		{
			shooter.gun = obj.AddComponent<Gun>();
			shooter.gun.hasLaser = true;
			shooter.laser = new GameObject(name + " Laser");
			aimer.grenadeArrow = new GameObject(name + " Grenade Arrow");
		}
		character.spawned = true;
		NetworkController.instance.spawnedCharacters.Add(character);
		return character;
	}
	
	public static GameObject Picker(CameraPickerDeviceType device)
	{
		GameObject obj = new GameObject(device + " Camera");
		obj.AddComponent<DeviceCameraPicker>().device = device;
		return obj;
	}
}
