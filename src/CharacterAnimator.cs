/*
 * Holds an aiming flag that Aim sets and StopAim clears.
 */
using UnityEngine;

public class CharacterAnimator : MonoBehaviour
{
	public bool aiming;
	
	public void Aim()
	{
		aiming = true;
	}
	
	public void StopAim()
	{
		aiming = false;
	}
}
