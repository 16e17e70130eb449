using UnityEngine;

public class CameraBg : MonoBehaviour
{
	// Use this for initialization
	public void Start()
	{
		// Keeps this object alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}
}
