using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the characters the scene has spawned; instance is set when it wakes.
/// </summary>
public class NetworkController : MonoBehaviour
{
	public static NetworkController instance;
	
	public List<CharacterBase> spawnedCharacters = new List<CharacterBase>();
	
	void Awake()
	{
		instance = this;
	}
}
