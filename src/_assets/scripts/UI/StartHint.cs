/*
 * Shows a hint bubble at the character each time a level's character is ready, until the count
 * stored in PlayerPrefs passes numOfHints.
 */
using UnityEngine;

public class StartHint : HintMessage
{
	public static StartHint script = null;
	public int numOfHints = 10;

	private Character _scriptChar;
	private bool _wasRemoved = false;
	private Transform _transform;

	public void Start()
	{
		DontDestroyOnLoad(this);
		_transform = transform;
		GameStates.onLevelCharacterReady += add;
		gameObject.SetActive(false);
		script = this;
	}

	private void add()
	{
		int hintCount = hintsShown();
		_wasRemoved = false;
		hintCount++;
		_scriptChar = Character.script;

		// With the default of 10, a stored 10 becomes 11 here and the hint is destroyed for good;
		// a missing key reads as 0, so the first show stores 1.
		if (hintCount > this.numOfHints)
		{
			GameStates.onLevelCharacterReady -= add;
			Destroy(gameObject);
		}
		else
		{
			PlayerPrefs.SetInt ("hints", hintCount);
			gameObject.SetActive(true);
			show();
		}
	}
	
	public int hintsShown()
	{
		return PlayerPrefs.GetInt("hints");
	}

	public void Update ()
	{
		// The hint keeps following the speech bubble even after the first key press or click hides
		// it.
		_transform.position = _scriptChar.getSpeechBubblePosition();
		
		if (!_wasRemoved)
		{
			if (Input.GetKeyDown (KeyCode.Space) || Input.GetMouseButtonDown (0)) 
			{
				_wasRemoved = true;
				hide();
			}	
		}
	}
}
