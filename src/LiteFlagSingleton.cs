/*
 * Keeps this whole object alive across scene loads.
 */
using UnityEngine;

public class LiteFlagSingleton : MonoBehaviour 
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
