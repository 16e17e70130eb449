/*
 * Wraps Everyplay recording behind an active flag that is kept in PlayerPrefs under
 * "record-muted". Start registers the static instance, keeps it across scene loads and waits for
 * ReadyForRecording. If that does not arrive within 7 seconds, fallback runs the same handler
 * itself. The handler decides support from the performance level and Everyplay's checks, restores
 * the saved state and raises onReady in every case. Starting, stopping and metadata calls do
 * nothing while inactive.
 */
using UnityEngine;

public class EveryplaySetup : MonoBehaviour {

	public static EveryplaySetup script = null;
	private bool _active = false;
	private bool _supported = false;
	public delegate void DeActivated();
	public event DeActivated onDeActivated;
	public delegate void Activated();
	public event Activated onActivated;

	public delegate void Ready();
	public event Ready onReady;


	public void Start() {
		script = this;
		DontDestroyOnLoad (this);
		Everyplay.ReadyForRecording += onReadyForRecording;
		// onReadyForRecording cancels this, so the handler runs once whichever comes first.
		Invoke ("fallback", 7f);
	}

	private void fallback() {
		Everyplay.ReadyForRecording -= onReadyForRecording;
		onReadyForRecording (false);
	}

	public void startRecording() {
		if (!_active) {
			return;
		}

		Everyplay.StartRecording ();
	}

	public void stopRecording() {
		if(!_active) {
			return;
		}

		Everyplay.StopRecording ();
	}

	public void toggleActive() {
		// Records that the user chose a setting; after this, later readiness no longer subscribes
		// to FPS warnings.
		PlayerPrefs.SetString("record-muted-touched", "y");

		if (_active) {
			deActivate();
		} else {
			activate();
		}
	}

	public void activate() {
		_active = true;
		PlayerPrefs.SetInt ("record-muted", 0);

		if (onActivated != null) {
			onActivated();
		}
	}

	public void deActivate() {
		stopRecording();
		_active = false;
		PlayerPrefs.SetInt ("record-muted", 1);

		if(onDeActivated != null) {
			onDeActivated();
		}
	}

	public bool isActive() {
		return _active;
	}

	public bool isSupported() {
		return _supported;
	}

	public void setMetaData(string score) {
		if (!_active) {
			return;
		}

		Everyplay.SetMetadata("score", score);
	}

	public void onReadyForRecording(bool enabled) {
		CancelInvoke ("fallback");
		// The enabled argument is not read; support depends only on these three checks.
		if(SettingsPerformance.script.level >= 2 && Everyplay.IsSupported() && Everyplay.IsRecordingSupported()) {
	
			// GetInt returns 0 when the key is missing, so a first run starts active.
			if(PlayerPrefs.GetInt("record-muted") == 1) {
				_active = false;
			} else {
				_active = true;
			}
	
			_supported = true;
	
			Everyplay.SetLowMemoryDevice(true);
			Everyplay.SetTargetFPS(18);
	
			if(PlayerPrefs.GetString("record-muted-touched") != "y") {
				SettingsPerformance.script.onFPSWarning += onFPSWarning;
			}
	
			//force to be off for Fire-tablets due to Amazon-cert
			if(SystemInfo.deviceModel.StartsWith("Amazon")) {
				// deActivate also writes record-muted = 1, so the device stays off on later runs.
				deActivate();
			}
	
		} else {
			_active = false;
			_supported = false;
		}
		if (onReady != null) {
			onReady();
		}
	}
	
	/// <summary>
	/// Switches recording off automatically while it is active. It also drops the readiness handler
	/// so a later ReadyForRecording cannot turn it back on.
	/// </summary>
	private void onFPSWarning() {
		if(!_active) {
			return ;
		}

		deActivate();
		Everyplay.ReadyForRecording -= onReadyForRecording;
	}

}
