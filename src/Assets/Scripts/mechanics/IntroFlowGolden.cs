/*
 * Intro step that shows a hint while a gift_unwrapping scene is loaded and hides it in other
 * scenes. The step and its hint both survive scene loads. The first gift unwrap unhooks itself,
 * hides the hint and calls nextStep on introScript one second later.
 */
using UnityEngine;
using Holoville.HOTween;

public class IntroFlowGolden : IntroItem {

	public GameObject prefabHintText;
	private GameObject _hintText;
	private HintMessage _messageScript;

	public void Start() {
		DontDestroyOnLoad(gameObject);
		ManagerTransition.script.onSceneLoaded += checkScene;

		_hintText = Instantiate(prefabHintText) as GameObject;
		_messageScript = _hintText.GetComponent<HintMessage>();
		_hintText.transform.position = new Vector3(0, Statics.script.halfScreenH-4, 0);
		DontDestroyOnLoad(_hintText);

		GiftManager.getInstance().onGiftUnwrapped += onUnwrap;

		// Checked once now, because the current scene may already be the unwrapping scene.
		checkScene();
	}

	public void OnDestroy() {
		ManagerTransition.script.onSceneLoaded -= checkScene;
		GiftManager.getInstance().onGiftUnwrapped -= onUnwrap;
		Destroy(_hintText);
	}

	public void checkScene() {
		if(Application.loadedLevelName.Contains("gift_unwrapping")) {
			_messageScript.show();
		} else {
			_messageScript.hide();
		}
	}

	private void onUnwrap() {
		GiftManager.getInstance().onGiftUnwrapped -= onUnwrap;
		goOutAndSetNext();
	}

	private void goOutAndSetNext() {
		_messageScript.hide();
		introScript.Invoke("nextStep", 1f);
	}

}
