/*
 * Fades the logo out, then moves on to the last loaded level once three reports have arrived: the
 * logo timer and the two system setups started by createSystems. Every report goes through
 * systemLoaded. When the count reaches three, it calls doneLoading, which loads the level and
 * destroys the logo.
 */
using UnityEngine;
using Holoville.HOTween;

public class Logo : MonoBehaviour {
	
	private float _ratio;
	private Color _startColor;
	private Color _endColor;
	private Material _material;
	private Renderer _renderer;
	private int _systemsLoaded;
	
	public void Start () {
		DontDestroyOnLoad (gameObject);
		_renderer = gameObject.GetComponent<Renderer>();
		_material = _renderer.material;
		_endColor = _material.color;
		_startColor = new Color (_endColor.r, _endColor.g, _endColor.b, 0f);
		// A ratio of 1 shows the original material color, and 0 makes it fully transparent.
		ratio = 1f;
		
		HOTween.To(
			this,
			0.5f,
			new TweenParms()
				.Prop("ratio", 0f)
				.Delay(1.7f)
				.Ease(EaseType.EaseInOutSine)
				.AutoKill(true)
		)	
		;
		
		// This fires just as the 0.5 s fade, delayed by 1.7 s, finishes.
		Invoke ("logoDone", 2.2f);
	
		Invoke ("createSystems", 0.5f);
	}
	
	private void createSystems () {
		Shop.getInstance ();
		GiftManager.getInstance ();	

		SaveDataManager.getInstance ().init ();
		onSaveSystemReady ();
		ProgressionManager.getInstance().authenticate();
		onUserAuthenticated ();
	}
	
	private void logoDone () {
		systemLoaded ();
	}
	
	private void onUserAuthenticated () {
		ProgressionManager.getInstance().onUserAuthenticated -= onUserAuthenticated;
		systemLoaded ();
	}
	
	private void onSaveSystemReady () {
		SaveDataManager.getInstance().onReady -= onSaveSystemReady;
		systemLoaded ();
	}
	
	private void systemLoaded () {
		_systemsLoaded++;
		// createSystems reports twice at 0.5 s, so the count reaches 3 only when logoDone runs at
		// 2.2 s.
		if (_systemsLoaded == 3) {
			doneLoading ();
		}	
	}
	
	private void doneLoading () {
		ManagerTransition.script.gotoLastLoadedLevel ();
		Destroy (gameObject);	
	}
	
	public float ratio {
		get { return _ratio; }
		set {
			_ratio = value;
			_material.color = Color.Lerp(_startColor, _endColor, _ratio);
		}
	}
}
