/*
 * Intro step that shows a hint when a non-golden gift loads. It moves the flow on when everything
 * is unwrapped or when a scene other than gift_unwrapping loads. Listeners are added in Start and
 * removed both when advancing and on destroy.
 */
using UnityEngine;
using Holoville.HOTween;

public class IntroFlowGrey : IntroItem {

	public GameObject prefabHintText;
	private GameObject _hintText;
	private HintMessage _messageScript;


	public void Start() {
		DontDestroyOnLoad(gameObject);

		_hintText = Instantiate(prefabHintText) as GameObject;
		_messageScript = _hintText.GetComponent<HintMessage>();
		_hintText.transform.position = new Vector3(0, Statics.script.halfScreenH-4, 0);
		DontDestroyOnLoad(_hintText);

		addListeners();
	}

	public void OnDestroy() {
		removeListeners();
		Destroy(_hintText);
	}


	//scene 
	public void checkScene() {
		if (!Application.loadedLevelName.Contains("gift_unwrapping")) {
			goOutAndSetNext();
		}
	}


	//prefab
	private void packLoaded() {
		// A golden gift leaves the listener hooked; the first non-golden one unhooks it and shows
		// the hint.
		if(!GiftManager.getInstance().isGiftGolden()) {
			if(GiftUnwrapping.script != null) {
				GiftUnwrapping.script.onNewGift -= packLoaded;
			}
			_messageScript.show();
		}
	}
	//end prefab


	private void goOutAndSetNext() {
		// Removed first so a second event cannot call nextStep again.
		removeListeners();
		_messageScript.hide();
		// Waits the hint's tween length plus 0.1 s before advancing; for example, 0.6 + 0.1 = 0.7
		// s at default speed.
		introScript.Invoke("nextStep", _messageScript.speed + 0.1f);

	}

	private void addListeners() {
		ManagerTransition.script.onSceneLoaded += checkScene;
		GiftManager.getInstance().onEverythingUnwrapped += goOutAndSetNext;
		// When no GiftUnwrapping instance exists yet, packLoaded is never hooked up.
		if(GiftUnwrapping.script != null) {
			GiftUnwrapping.script.onNewGift += packLoaded;
		}
	}

	private void removeListeners() {
		GiftManager.getInstance().onEverythingUnwrapped -= goOutAndSetNext;
		ManagerTransition.script.onSceneLoaded -= checkScene;
		if(GiftUnwrapping.script != null) {
			GiftUnwrapping.script.onNewGift -= packLoaded;
		}
	}


}
