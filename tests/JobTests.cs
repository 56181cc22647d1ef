/*
 * Checks the scripts' behaviour by building scenes with Program's helpers, stepping frames and
 * asserting positions, directions, flags and rects. Engine, Screen, Time, Gizmos and the instance
 * fields are static, so tests run one at a time. The constructor clears the objects, resets the
 * screen and wakes a fresh Network Controller before each test. Time.time is never reset, so
 * timings hold only relative to a test's own frames.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of ../shared/JOBS.md, through the scripts in a scene built as the example builds it and
/// driven by the frame step.
/// </summary>
public class JobTests
{
	public JobTests()
	{
		Engine.objects.Clear();
		Screen.width = 960;
		Screen.height = 640;
		new GameObject("Network Controller").AddComponent<NetworkController>();
	}
	
	static void Run(int frames)
	{
		for(int i = 0; i < frames; i++)
			Engine.Step(Program.step);
	}
	
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
	}
	
	/// <summary>
	/// Normalizes the expected direction, so a test may pass an unscaled vector such as (0, -10,
	/// 1), then compares within 0.01.
	/// </summary>
	static void Facing(float x, float y, float z, Transform transform)
	{
		System.Numerics.Vector3 direction = System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(x, y, z));
		Near(new Vector3(direction.X, direction.Y, direction.Z), transform.forward);
	}
	
	/// <summary>
	/// Moves in 0.5 steps with one frame each, so Walk(0, 10) takes 21 frames and ends exactly at z
	/// 10.
	/// </summary>
	static void Walk(CharacterBase character, float fromZ, float toZ)
	{
		for(float z = fromZ; z <= toZ; z += 0.5f)
		{
			character.transform.position = new Vector3(0, 0, z);
			Run(1);
		}
	}
	
	[Fact]
	public void Job1_SnapsToANewTargetThenEases()
	{
		CameraFollow follow = Program.MakeCamera();
		follow.mode = CameraMode.ANGLED;
		CharacterBase character = Program.Spawn("A", new Vector3(5, 0, 5), false);
		follow.SetTarget(character);
		Run(1);
		Near(new Vector3(5, 10, 3), follow.transform.position);
		Facing(0, -10, 1, follow.transform);
		
		// After a 5-unit move the camera only eases (x between 5.01 and 6), while the listener
		// sits at target plus (0, 10, 0).
		character.transform.position = new Vector3(10, 0, 5);
		Run(1);
		Assert.InRange(follow.transform.position.x, 5.01f, 6);
		Near(new Vector3(10, 10, 5), follow.audioListenerContainer.transform.position);
	}
	
	[Fact]
	public void Job1_IgnoresNullAndUnspawnedTargets()
	{
		CameraFollow follow = Program.MakeCamera();
		CharacterBase character = Program.Spawn("A", Vector3.zero, false);
		CharacterBase unspawned = Program.Spawn("B", Vector3.zero, false);
		// Neither null nor a character with spawned false may replace the current target.
		unspawned.spawned = false;
		follow.SetTarget(character);
		follow.SetTarget(null);
		follow.SetTarget(unspawned);
		Assert.Same(character, follow.target);
	}
	
	[Theory]
	[InlineData(CameraMode.ANGLED, CameraRotation.FORWARD, 1, 0, 10, -2, 0, -10, 1)]
	[InlineData(CameraMode.ANGLED_LOOK, CameraRotation.FORWARD, 1, 0, 10, -2, 1, -10, 1)]
	[InlineData(CameraMode.ANGLED, CameraRotation.RIGHT, 1, 2, 10, 0, -2, -10, -1)]
	[InlineData(CameraMode.ANGLED, CameraRotation.FORWARD, 1.5f, 0, 15, -3, 0, -15, 2)]
	[InlineData(CameraMode.TOP_DOWN_LOOK, CameraRotation.FORWARD, 1, 1, 10, -1, 0, -1, 0)]
	public void Job1_PlacesTheCameraByModeRotationAndSightRange(CameraMode mode, CameraRotation rotation, float sightRange,
		float x, float y, float z, float facingX, float facingY, float facingZ)
	{
		CameraFollow follow = Program.MakeCamera();
		follow.mode = mode;
		follow.rotation = rotation;
		CharacterBase character = Program.Spawn("A", Vector3.zero, false);
		character.sightRangeModifier = sightRange;
		// Yaw 90 turns the character's forward to +X. ANGLED sits at (0, 10, -2), and sight 1.5
		// scales that to (0, 15, -3). ANGLED_LOOK keeps the spot but tilts toward +X, and RIGHT
		// moves to (2, 10, 0). TOP_DOWN_LOOK sits one unit along that forward at (1, 10, -1).
		character.transform.eulerAngles = new Vector3(0, 90, 0);
		follow.SetTarget(character);
		Run(1);
		Near(new Vector3(x, y, z), follow.transform.position);
		Facing(facingX, facingY, facingZ, follow.transform);
	}
	
	[Theory]
	[InlineData(CameraMode.TOP_DOWN, 3)]
	[InlineData(CameraMode.TOP_DOWN_LOOK, 4)]
	public void Job1_TopDownLooksStraightDownAndStays(CameraMode mode, float z)
	{
		CameraFollow follow = Program.MakeCamera();
		follow.mode = mode;
		follow.SetTarget(Program.Spawn("A", new Vector3(3, 0, 4), false));
		Run(1);
		// TOP_DOWN sits at target plus (0, 10, -1); TOP_DOWN_LOOK adds one unit along the
		// unrotated character's +Z forward, giving z 4.
		Near(new Vector3(3, 10, z), follow.transform.position);
		Facing(0, -1, 0, follow.transform);
		Run(50);
		Near(new Vector3(3, 10, z), follow.transform.position);
		Facing(0, -1, 0, follow.transform);
		
		// Back from an angled view whose yaw is near the wrap, the camera turns down and never away.
		follow.mode = CameraMode.ANGLED;
		follow.rotation = CameraRotation.RIGHT;
		// Twenty frames, 0.4 seconds, give the camera an angled heading to come back from.
		Run(20);
		follow.mode = mode;
		float lastY = follow.transform.forward.y;
		for(int frame = 0; frame < 100; frame++)
		{
			Run(1);
			// The 0.001 margin absorbs float noise; any larger rise in forward.y fails.
			Assert.True(follow.transform.forward.y <= lastY + 0.001f, "turned away from straight down at " + follow.transform.forward);
			lastY = follow.transform.forward.y;
		}
		Facing(0, -1, 0, follow.transform);
	}
	
	[Fact]
	public void Job2_SwitchesToCloseFollowAfterTheDelay()
	{
		CameraFollow follow = Program.MakeCamera();
		CharacterBase first = Program.Spawn("A", Vector3.zero, false);
		CharacterBase second = Program.Spawn("B", new Vector3(20, 0, 0), false);
		follow.SetTarget(first);
		Run(1);
		follow.SwitchTarget(second, 0.5f, true);
		// After 20 frames (0.4 s) of the 0.5-second delay nothing has changed; after 30 (0.6 s)
		// close follow is on with the new target.
		Run(20);
		Assert.False(follow.closeFollow);
		Assert.Same(first, follow.target);
		Run(10);
		Assert.True(follow.closeFollow);
		Assert.Same(second, follow.target);
		Near(new Vector3(20, 7, -7), follow.transform.position);
		Facing(3, -7, 7, follow.transform);
	}
	
	[Theory]
	[InlineData(CameraMode.ANGLED, 5)]
	[InlineData(CameraMode.TOP_DOWN, 10)]
	public void Job3_ZoneHoldsWhileInsideAndAppliesInAngledModesOnly(CameraMode mode, float heightInside)
	{
		CameraFollow follow = Program.MakeCamera();
		follow.mode = mode;
		follow.followDamp = follow.cameraDistanceDamp = 50;
		CameraZone zone = new GameObject("Zone").AddComponent<CameraZone>();
		zone.transform.position = new Vector3(0, 0, 10);
		zone.transform.localScale = new Vector3(6, 4, 6);
		CharacterBase character = Program.Spawn("A", Vector3.zero, false);
		new GameObject("Untagged Box").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 10);
		follow.SetTarget(character);
		// Walk(0, 10) ends at the zone's centre; Engine's boxes overlap from z 7 on, since 3.5 is
		// half the sum of the two depths.
		Walk(character, 0, 10);
		Assert.Same(zone, character.cameraZone);
		// Inside the zone the angled camera drops to height 5 while TOP_DOWN stays at 10; leaving
		// clears cameraZone and the height returns to 10.
		Assert.Equal(heightInside, follow.transform.position.y, 2);
		Walk(character, 10.5f, 20);
		Assert.Null(character.cameraZone);
		Assert.Equal(10, follow.transform.position.y, 2);
	}
	
	[Fact]
	public void Job4_WithNoTargetParksTheListenerAndTakesASpawnedCharacter()
	{
		CameraFollow follow = Program.MakeCamera();
		CharacterBase[] spawned = { Program.Spawn("A", new Vector3(5, 0, 5), false), Program.Spawn("B", new Vector3(9, 0, 9), false) };
		follow.audioListenerContainer.transform.position = new Vector3(1, 1, 1);
		Run(1);
		Near(Vector3.zero, follow.audioListenerContainer.transform.position);
		// With no target, one frame parks the listener at the origin and picks one of the spawned
		// characters; the next frame places the camera at its usual offset.
		Assert.Contains(follow.target, spawned);
		Run(1);
		Near(follow.target.transform.position + new Vector3(0, 10, -2), follow.transform.position);
	}
	
	[Fact]
	public void Job5_InstanceIsSetOnWakeAndClearedOnDestroy()
	{
		CameraFollow follow = Program.MakeCamera();
		Assert.Same(follow, CameraFollow.instance);
		// Destroy sends OnDestroy before removing the object, which is when instance is expected
		// to clear.
		Object.Destroy(follow.gameObject);
		Assert.Null(CameraFollow.instance);
	}
	
	[Theory]
	[InlineData(10, 50, true)]
	[InlineData(100, 50, false)]
	[InlineData(1000, 0, true)]
	public void Job6_ShakesTheMainCameraOnlyWithinRange(float distance, float range, bool shakes)
	{
		// Rows: 10 within a range of 50 shakes, 100 beyond 50 does not, and a range of 0 is
		// expected to shake at any distance, here 1000.
		Transform camera = Program.MakeCamera().transform;
		CameraShaker shaker = new GameObject("Shaker").AddComponent<CameraShaker>();
		shaker.transform.position = new Vector3(0, 0, distance);
		shaker.range = range;
		shaker.shakeAmount = new Vector3(5, 5, 5);
		shaker.StartShake();
		Run(1);
		Assert.Equal(shakes, camera.eulerAngles != Vector3.zero);
		// Twenty-one frames in all, 0.42 s, and the rotation must be back to zero.
		Run(20);
		Near(Vector3.zero, camera.eulerAngles);
	}
	
	[Fact]
	public void Job7_AimsThenEasesTowardTheVelocity()
	{
		CharacterBase character = Program.Spawn("A", Vector3.zero, true);
		CharacterAimer aimer = character.GetComponent<CharacterAimer>();
		aimer.aimDirection = new Vector3(1, 0, 0);
		Run(1);
		Facing(1, 0, 0, aimer.space);
		Assert.True(character.animator.aiming);
		Assert.True(character.shooter.laser.active);
		
		aimer.aimDirection = Vector3.zero;
		character.velocity = new Vector3(0, 0, 5);
		Run(1);
		// One frame toward a +Z velocity moves the forward's z only to between 0.01 and 0.1, an
		// easing rather than a snap.
		Assert.InRange(aimer.space.forward.z, 0.01f, 0.1f);
		Assert.False(character.animator.aiming);
		Assert.False(character.shooter.laser.active);
	}
	
	[Fact]
	public void Job7_OverrideAimWinsAndAShooterWithNoLaserHidesNothing()
	{
		CharacterBase character = Program.Spawn("A", Vector3.zero, false);
		CharacterAimer aimer = character.GetComponent<CharacterAimer>();
		// The override direction beats aimDirection; unarmed, the shooter's laser is null, so
		// hiding it must not fail.
		aimer.overrideAim = true;
		aimer.overrideAimDirection = new Vector3(0, 0, -1);
		aimer.aimDirection = new Vector3(1, 0, 0);
		Run(1);
		Facing(0, 0, -1, aimer.space);
		
		aimer.overrideAimDirection = Vector3.zero;
		character.velocity = new Vector3(1, 0, 0);
		Run(1);
		Assert.False(character.animator.aiming);
	}
	
	[Fact]
	public void Job8_GrenadeArrowIsShownTurnedScaledThenHidden()
	{
		CharacterAimer aimer = Program.Spawn("A", Vector3.zero, true).GetComponent<CharacterAimer>();
		Run(1);
		Assert.False(aimer.grenadeArrow.active);
		aimer.EnableGrenadeArrow();
		aimer.SetGrenadeArrowDirection(new Vector3(-1, 0, 0), 0.5f);
		Run(1);
		// Direction (-1, 0, 0) with 0.5 turns the arrow toward -X and gives it a Z scale of 1.5.
		Assert.True(aimer.grenadeArrow.active);
		Facing(-1, 0, 0, aimer.grenadeArrow.transform);
		Assert.Equal(1.5f, aimer.grenadeArrow.transform.localScale.z, 3);
		aimer.DisableGrenadeArrow();
		Assert.False(aimer.grenadeArrow.active);
	}
	
	[Fact]
	public void Job9_GizmoIsABlueLineAlongTheSpaceForward()
	{
		CharacterAimer aimer = Program.Spawn("A", new Vector3(1, 2, 3), false).GetComponent<CharacterAimer>();
		Run(1);
		Assert.Contains((Color.blue, new Vector3(1, 2, 3), new Vector3(1, 2, 4)), Gizmos.lines);
	}
	
	[Theory]
	[InlineData(960)]
	[InlineData(1024)]
	public void Job10_PickerKeepsOnlyTheMatchingDevice(int width)
	{
		Screen.width = width;
		GameObject iPhone = Program.Picker(CameraPickerDeviceType.IPHONE);
		GameObject iPad = Program.Picker(CameraPickerDeviceType.IPAD);
		Run(1);
		Assert.Equal(width <= 960, iPhone.active);
		Assert.Equal(width > 960, iPad.active);
	}
	
	/// <summary>
	/// The numbers fit a 3:2 view. At 1024 × 768 it shows 682.7 of 768 rows, a height of 0.8889
	/// centred by y 0.0556. At 1136 × 640 it shows 960 of 1136 columns, a width of 0.8451 centred
	/// by x 0.0774.
	/// </summary>
	[Theory]
	[InlineData(1024, 768, 0, 0.0556f, 1, 0.8889f)]
	[InlineData(1136, 640, 0.0774f, 0, 0.8451f, 1)]
	public void Job11_CropLetterboxesOrPillarboxes(int width, int height, float x, float y, float rectWidth, float rectHeight)
	{
		Screen.width = width;
		Screen.height = height;
		Camera camera = Program.MakeCamera().GetComponent<Camera>();
		Run(1);
		Assert.Equal(x, camera.rect.x, 3);
		Assert.Equal(y, camera.rect.y, 3);
		Assert.Equal(rectWidth, camera.rect.width, 3);
		Assert.Equal(rectHeight, camera.rect.height, 3);
	}
	
	[Theory]
	[InlineData(960, 8.375f)]
	[InlineData(1024, 10)]
	public void Job11_WithoutCropTheOrthographicSizeGoesByWidth(int width, float size)
	{
		Screen.width = width;
		CameraFollow follow = Program.MakeCamera();
		// Crop is turned off after AddComponent but before the first Step, so it is already in
		// place when the first Step runs.
		follow.GetComponent<DeviceCameraResizer>().crop = false;
		Run(1);
		Assert.Equal(size, follow.GetComponent<Camera>().orthographicSize);
	}
}
