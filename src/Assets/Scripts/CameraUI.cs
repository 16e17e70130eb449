/*
 * Exposes the most recently started instance through script and keeps it across scene loads.
 */
using UnityEngine;

public class CameraUI : MonoBehaviour
{
	public static CameraUI script = null;

	public void Start() {
		script = this;

		DontDestroyOnLoad(this);
	}
}
