/*
 * Intro step that points at the menu's walk-in icon. It parents a persistent, initially inactive
 * hint under that icon. The hint is turned on and shown one second after the icon is visible,
 * unless the StartHint is on screen. Menu mode changes and StartHint changes re-check this.
 * Loading a walk_in_closet scene unhooks the menu and scene listeners, hides the hint and advances
 * the intro after one second.
 */
using UnityEngine;

public class IntroFlowSelector : IntroItem {

	public GameObject prefabHintMessage;
	private MainUI menuScript;
	private GameObject _message;
	private HintMessage _messageScript;
	private StartHint _startHint;

	public void Start() {
		DontDestroyOnLoad(gameObject);

		_message = Instantiate(prefabHintMessage) as GameObject;
		_messageScript = _message.GetComponent<HintMessage>();
		// The hint object stays inactive until updateToMenuMode first decides to show it.
		_message.SetActive(false);
		_messageScript.hide();
		DontDestroyOnLoad(_message);

		menuScript = MainUI.script;
		Vector3 position = _message.transform.localPosition;
		// Setting Transform.parent keeps the world position, so the saved local offset is applied
		// again under the walk-in icon.
		_message.transform.parent = menuScript.getWalkinIcon().transform;
		_message.transform.localPosition = position;


		_startHint = StartHint.script;
		if(_startHint != null) {
			_startHint.onChange += onHintMessageChange;
		}
			
		menuScript.onModeChange += updateToMenuMode;
		ManagerTransition.script.onSceneLoaded += onNewScene;
		updateToMenuMode();
	}

	public void OnDestroy() {
		menuScript.onModeChange -= updateToMenuMode;
		ManagerTransition.script.onSceneLoaded -= onNewScene;
		if(_startHint != null) {
			_startHint.onChange -= onHintMessageChange;
		}
		Destroy(_message);
	}


	public void onNewScene() {
		if(Application.loadedLevelName.Contains("walk_in_closet")) {
			menuScript.onModeChange -= updateToMenuMode;
			ManagerTransition.script.onSceneLoaded -= onNewScene;

			_messageScript.hide();
			introScript.Invoke("nextStep", 1f);
		}
	}

	private void onHintMessageChange() {
		if(_startHint == null) {
			return ;
		}

		if(isHintBlocking()) {
			// Cancels a pending delayed show so it cannot appear over the StartHint.
			_messageScript.CancelInvoke("show");
			_messageScript.hide();
		} else {
			updateToMenuMode();
		}



		// Once every start hint has been shown, this step stops listening to StartHint.
		if(_startHint.hintsShown() == _startHint.numOfHints) {
			_startHint.onChange -= onHintMessageChange;
		}
	}

	
	private bool isHintBlocking() {
		if (_startHint == null) {
			return false;
		}
		
		return _startHint.isVisible();
	}


	//call from menu
	private void updateToMenuMode() {
		if(menuScript.isWalkinVisible() && !isHintBlocking()) {
			if(!_messageScript.isVisible()) {
				// Activated before the delayed show so the hint can be seen when it animates in.
				_message.SetActive(true);
				_messageScript.Invoke("show", 1f);
			}
		} else {
			// Cancelling the delayed show and hiding keeps the hint off while the icon is hidden
			// or the StartHint blocks it.
			_messageScript.CancelInvoke("show");
			_messageScript.hide();
		}
	}
	//end menu call

}
