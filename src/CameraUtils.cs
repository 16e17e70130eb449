/*
 * Finds a camera by its GameObject's name and caches the results in a static map.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraUtils
{
	private static Dictionary<string, Camera> _cameras = new Dictionary<string, Camera>();

	public static Camera findCameraByNameCached(string name) {
		Camera camera;
		// A destroyed camera compares equal to null in Unity, so stale entries and cached misses
		// are searched for again.
		if (!_cameras.TryGetValue(name, out camera) || camera == null) {
			GameObject go = GameObject.Find(name);
			camera = go == null ? null : go.GetComponent<Camera>();
			_cameras[name] = camera;
		}
		return camera;
	}
}
