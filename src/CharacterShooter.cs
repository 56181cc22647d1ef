using UnityEngine;

/// <summary>
/// Holds the character's gun and shows or hides its laser object, if it has one.
/// </summary>
public class CharacterShooter : MonoBehaviour
{
	public Gun gun;
	public GameObject laser;
	
	public void DrawLaser()
	{
		if(laser != null)
			laser.SetActiveRecursively(true);
	}
	
	public void HideLaser()
	{
		if(laser != null)
			laser.SetActiveRecursively(false);
	}
}
