/*
 * Tracks a pooled object while it is active: a repeating timer checks about once per second
 * whether the object has left its camera's view and, if so, deactivates it so Pool can hand it out
 * again. It also freezes a sleeping Rigidbody2D after the object has been seen and undoes that on
 * reuse.
 */
using P31;
using UnityEngine;

public class PoolItem : MonoBehaviour {

	public string cameraName = "main";
	private bool _wasVisible;

	private Transform _transform;
	private Transform _camera;

	private float _checkInterval = 0.9f;

	private float _lastCheckTime;
	private float _timeSinceAdded;

	private bool _poolable;

	private Rigidbody2D _rigidBody;
	private bool _wasKinematic;
	private bool _checkForKinematic;

	public virtual void Start () {
		_transform = transform;
		DontDestroyOnLoad (gameObject);
		// Spreading the interval over 0.9 to 1.0 seconds keeps many items from checking in the
		// same frame; since Unity calls OnEnable before Start, the first activation still uses
		// 0.9.
		_checkInterval = 0.9f+Random.value*0.1f;
		_rigidBody = gameObject.GetComponent<Rigidbody2D>();
		if (_rigidBody!=null) {
			_wasKinematic = _rigidBody.isKinematic;
		}
	}

	public virtual void OnEnable(){

		_poolable = false;
		_checkForKinematic = true;
		_wasVisible = false;
		_timeSinceAdded = 0;
		_lastCheckTime = Time.time;

		if (_rigidBody != null) {
			// Undoes the kinematic switch made by autoMakeKinematik, but only for bodies that
			// weren't kinematic when Start ran.
			if(!_wasKinematic && _rigidBody.isKinematic) {
				_rigidBody.isKinematic = false;
			}
		}

		InvokeRepeating("updateAlternative", _checkInterval, _checkInterval);

	}

	public virtual void OnDisable(){
		_poolable = true;
	}

	private void updateAlternative(){
		checkIfUsed();
	}

	protected virtual void checkIfUsed(){

		float curTime = Time.time;
		float deltaTime = (curTime-_lastCheckTime);
		_lastCheckTime = curTime;
		_timeSinceAdded += deltaTime;

		bool isVisible = isWithinCamera ();
		if (isVisible) {
						_wasVisible = true;
				}

		autoMakeKinematik ();


		// Visibility is sticky: an item goes back once it has been seen and is now out of view,
		// while one never seen is handed to checkIfUsedTime after 10 seconds.
		if (_wasVisible && !isVisible) {
			putBackInPool();
		} else if (_timeSinceAdded > 10 && !_wasVisible) {
			checkIfUsedTime();
		} 
	}

	
	protected virtual void autoMakeKinematik() {
		if (_rigidBody != null) {
			if(_checkForKinematic && !_wasKinematic && _wasVisible && _rigidBody.IsSleeping()) {
				_checkForKinematic = false;
				_rigidBody.isKinematic =  true;
			}
		}
	}

	protected virtual void checkIfUsedTime(){
			putBackInPool();
	}


	private bool isWithinCamera() {
		Transform camera = getCamera ();
		if (camera == null ) {
			return false;
		}
		
		// Only the sides and the bottom are checked, so an item above the camera still counts as
		// visible.
		if (_transform.position.x < _camera.position.x - Statics.script.halfBoundsW || _transform.position.x > _camera.position.x + Statics.script.halfBoundsW) {
			return false;
		}
		
		if (_transform.position.y < _camera.position.y - Statics.script.halfBoundsH) {
			return false;
		}
		return true;
	}

	public void setCameraName(string newCameraName) {
		if (newCameraName != cameraName) {
			cameraName = newCameraName;
			// Clearing the cached transform makes getCamera look up the new camera on the next
			// check.
			_camera = null;
		}
	}

	private Transform getCamera() {
			
		if (_camera == null) {
			if (cameraName == "main") {
				if(Camera.main == null) {
					UnityEngine.Debug.Log(gameObject.name + " unable to find camera");
				} else {
					_camera = Camera.main.transform;
				}
			} else {
				_camera = CameraUtils.findCameraByNameCached (cameraName).transform;
			}
		}
		
		return _camera;
	}

	public bool isUsable () {
		return _poolable;
	}

	public virtual void putBackInPool () {
		// The timer is stopped first, and deactivating then runs OnDisable, which marks the item
		// usable for Pool.get.
		CancelInvoke ("updateAlternative");
		gameObject.SetActive (false);
	}



}
