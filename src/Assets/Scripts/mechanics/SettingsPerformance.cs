/*
 * Watches the frame rate in windows of at least two seconds. When the average drops below 20 fps
 * in three windows in a row, it disables itself and raises onFPSWarning, so each instance warns at
 * most once.
 */
using UnityEngine;

public class SettingsPerformance : MonoBehaviour
{
	public static SettingsPerformance script = null;

	public delegate void FPSWarning();
	public event FPSWarning onFPSWarning;

	public int level = 2;

	private const float MIN_FPS = 20f;
	private const float INTERVAL = 2f;
	private const int LOW_INTERVALS_FOR_WARNING = 3;
	private float _time;
	private int _frames;
	private int _lowIntervals;

	public void Awake() {
		script = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Update() {
		_time += Time.deltaTime;
		_frames++;
		if (_time < INTERVAL) {
			return;
		}
		// The average is frames over elapsed time. For example, 35 frames in 2.1 s is 16.7 fps, a
		// low window, and any window at 20 or more resets the streak to zero.
		_lowIntervals = _frames / _time < MIN_FPS ? _lowIntervals + 1 : 0;
		_time = 0f;
		_frames = 0;
		if (_lowIntervals >= LOW_INTERVALS_FOR_WARNING) {
			enabled = false;
			if (onFPSWarning != null) {
				onFPSWarning();
			}
		}
	}
}
