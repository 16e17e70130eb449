/*
 * Persistent holder of layer ids, shaders and screen size in world units, reachable through
 * script. Awake derives the visible area from the main camera's orthographic size and the screen
 * aspect ratio, then finds the UI camera, so a main camera must exist when it wakes.
 */
using UnityEngine;

public class Statics : MonoBehaviour
{
	public static Statics script = null;

	/// <summary>
	/// The default layer ids equal the layer constants in Prefabs.
	/// </summary>
	public int layerIdDefault = 0;
	public int layerIdUI = 5;
	public int layerIdDirt = 8;
	public int layerIdConfetti = 9;
	public int layerIdGround = 10;
	public Shader shaderDefault;
	public Shader shaderCostumesLocked;

	public float screenW;
	public float screenH;
	public float halfScreenW;
	public float halfScreenH;
	public Vector2 halfScreenSize;
	public float halfBoundsW;
	public float halfBoundsH;
	public Camera cameraUI;

	public void Awake() {
		script = this;
		DontDestroyOnLoad(gameObject);
		screenH = Camera.main.orthographicSize * 2f;
		// Orthographic size 5 gives a height of 10, and at 1280x720 the width is 10 × 1280 / 720 ≈
		// 17.78. The bounds reach 1.5 beyond each half-size.
		screenW = screenH * Screen.width / Screen.height;
		halfScreenW = screenW * 0.5f;
		halfScreenH = screenH * 0.5f;
		halfScreenSize = new Vector2(halfScreenW, halfScreenH);
		halfBoundsW = halfScreenW + 1.5f;
		halfBoundsH = halfScreenH + 1.5f;
		cameraUI = CameraUtils.findCameraByNameCached("camera-ui");
	}
}
