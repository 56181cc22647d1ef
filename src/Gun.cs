/*
 * Records only whether the gun has a laser; armed spawns set it.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
	public bool hasLaser;
}
