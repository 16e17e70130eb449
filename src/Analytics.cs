/*
 * Keeps one instance reachable through script that survives scene loads, and writes each tracked
 * event to the Unity log with values in invariant culture.
 */
using System.Globalization;
using UnityEngine;

public class Analytics : MonoBehaviour
{
	public static Analytics script = null;

	public void Awake() {
		script = this;
		DontDestroyOnLoad(gameObject);
	}

	public void trackEvent(string name) {
		Debug.Log("analytics: " + name);
	}

	public void trackEvent(string name, float value) {
		Debug.Log("analytics: " + name + " " + value.ToString(CultureInfo.InvariantCulture));
	}
}
