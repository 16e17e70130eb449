/*
 * Shows a record-score banner that follows the main camera, slides its text in, counts the shown
 * distance up from zero to the current raw score, and drops pooled confetti while sparkles appear
 * around the text. Start stores the singleton, collects the six confetti prefabs, hides the object
 * and hooks remove to the level-started and level-closed events of ManagerTransition. add resets
 * the state, then schedules the intro and starts the confetti coroutine. remove stops the sound,
 * returns confetti to the pool, kills the tweens and hides the object again. The _visible flag
 * makes a repeated add or remove do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class Highscore : MonoBehaviour {

	public static Highscore script = null;
	
	// variables
	private float _score = 0f;
	private TextMesh _text;
	private Score _scriptScore;
	private Transform _textRecord;
	
	// public variables
	public GameObject prefabConfetti1Red;
	public GameObject prefabConfetti2Red;
	public GameObject prefabConfetti1White;
	public GameObject prefabConfetti2White;
	public GameObject prefabConfetti1Blue;
	public GameObject prefabConfetti2Blue;
	private int _numberOfConfetti;
	private int _confettiCount;
	
	private List<GameObject> _confetti = new List<GameObject> ();
	/// <summary>
	/// Starting local x of the text is minus this value, before animateIn slides it to 0.
	/// </summary>
	private float _animateOffset = 20f; 
	
	/// <summary>
	/// Seconds since the last sparkle; Update resets it each time it spawns one.
	/// </summary>
	private float _lastGlamour;

	private Tweener _tween1;
	private Tweener _tween2;
	private bool _visible;

	public void Start () {
		
		script = this;
		DontDestroyOnLoad(this);
		_confetti.Add(prefabConfetti1Red);
		_confetti.Add(prefabConfetti2Red);
		_confetti.Add(prefabConfetti1White);
		_confetti.Add(prefabConfetti2White);
		_confetti.Add(prefabConfetti1Blue);
		_confetti.Add(prefabConfetti2Blue);
		_numberOfConfetti = _confetti.Count;
		_textRecord = transform.Find ("text-record");
		_text = _textRecord.GetComponent<TextMesh>();
		// The banner stays hidden until add; Start must have run first, because add uses
		// _textRecord.
		gameObject.SetActive (false);
		ManagerTransition.script.onLevelStarted += remove;
		ManagerTransition.script.onLevelClosed += remove;
	}
	
	public void add () {
		if (_visible) return;
		_visible = true;
		_textRecord.localPosition = new Vector3 (-_animateOffset, _textRecord.localPosition.y, _textRecord.localPosition.z);
		_score = 0f;
		_confettiCount = 0;
		_lastGlamour = 0f;
		_scriptScore = Score.script;
		gameObject.SetActive (true);
		// The slide and the count start 0.6 s after the banner shows; remove cancels this if the
		// banner closes sooner.
		Invoke("animateIn", 0.6f);
		StartCoroutine("addConfettiCoroutine");
	}
	
	private void remove () {
		if (!_visible) return;
		_visible = false;
		SoundEffects.script.stop (SoundEffects.script.jungleSounds2);
		putConfettiBackInPool ();
		if (_tween1 != null) {
			_tween1.Kill();
			_tween2.Kill();
			_tween1 = null;
			_tween2 = null;
		}
		CancelInvoke("animateIn");
		gameObject.SetActive (false);
	}
	
	public void putConfettiBackInPool () {
		for (int i=0; i<_numberOfConfetti; i++) {
			Pool.putAllBackOfType (_confetti[i], "main");
		}
	}
	
	/// <summary>
	/// animateIn tweens this property by its name "score", so every tween step also rewrites the
	/// text.
	/// </summary>
	public float score {
		get { return _score; }
		set {
			_score = value;
			_text.text = getScoreAsString ();
		}
	}
	
	public void Update () {
		transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
		_lastGlamour += Time.deltaTime;
		// A new threshold between 0.5 and 2 s is drawn every frame, so the gap between sparkles
		// varies.
		if (_lastGlamour > Random.Range (0.5f, 2f)) {
			_lastGlamour = 0f;
			addGlamour ();
		}
	}
	
	IEnumerator addConfettiCoroutine () {
		// Spawns until 200 pieces have been added since add reset the count, with a random pause
		// of 0.05 to 0.5 s after each one.
		while (_confettiCount < 200) {
			addConfetti ();
			yield return new WaitForSeconds (Random.Range (0.05f, 0.5f));
		}
	}
	
	public string getScoreAsString () {
		// For example, 3.14159 becomes "3.14 m".
		return string.Format("{0:0.00}", System.Math.Round(_score, 2)) + " m";
	}
	
	private void addGlamour () {
		Vector2 boundsSize = _text.GetComponent<Renderer>().bounds.size;
		GlamourManager.script.addGlamour (_textRecord.position, boundsSize.x, boundsSize.y, GlamourManager.script.prefabGlamour);
	}
	
	private void addConfetti () {
		_confettiCount++;
		GameObject confetti = getRandomConfetti();
		confetti.layer = Statics.script.layerIdConfetti;
		confetti.GetComponent<Renderer>().sortingOrder = 2;
		confetti.GetComponent<PoolItem>().setCameraName ("main");
		confetti.GetComponent<Rigidbody2D>().gravityScale = 1f;
		confetti.transform.position = transform.position + new Vector3 (Random.Range (2f, 5f), 10f, 0f);
		confetti.GetComponent<Rigidbody2D>().AddForce (new Vector2 (Random.Range (-2f, -10f), 0f), ForceMode2D.Impulse);
		// Snaps the rotation to a multiple of 90 degrees.
		confetti.transform.rotation = Quaternion.Euler (new Vector3 (0f, 0f, Mathf.Floor(Random.value*360.0f/90.0f)*90.0f));
	}

	public GameObject getRandomConfetti (float maxScale = 4f) {
		GameObject confetti = Pool.get(_confetti[Mathf.RoundToInt(Random.Range (0, _numberOfConfetti))], false).gameObject;
		// With the default maxScale of 4, the radius falls between 0.1 and 2.
		confetti.GetComponent<CircleCollider2D>().radius = 0.5f*Random.Range (0.2f, maxScale);
		return confetti;
	}
	
	private void animateIn () {
		float time = 1f;
		_tween1 = HOTween.To (_textRecord.transform, time, new TweenParms().Prop ("localPosition", new Vector3 (0f, _textRecord.localPosition.y, _textRecord.localPosition.z)).Delay (0f).Ease(EaseType.EaseInOutExpo));
		// Counts from 0 to the raw score over 2.5 s after a 0.5 s delay, while the text slides in
		// over 1 s.
		_tween2 = HOTween.To (this, 2.5f, new TweenParms().Prop ("score", _scriptScore.getRawScore()).Delay (0.5f).Ease(EaseType.EaseOutQuad));
	}
}
