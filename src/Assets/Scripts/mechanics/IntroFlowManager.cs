/*
 * Runs the intro as a series of prefabs from flowItems, with one live instance at a time. The step
 * index is kept in PlayerPrefs under PREFS_LINK. Awake restores the step. At step 0 it waits for
 * GiftManager to finish initiating or syncing, then skips the whole intro if any gift is already
 * unlocked. nextStep and prevStep change and save the index. updateStep then removes the current
 * hint and creates the next one, or, past the end, raises onFlowComplete and destroys the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroFlowManager : MonoBehaviour {

	public static IntroFlowManager script = null;

	public delegate void FlowManagerEvent();

	public event FlowManagerEvent onFlowComplete;
	public List<GameObject> flowItems = new List<GameObject>();

	private static string PREFS_LINK = "settings-introflow-progress";
	private int _currentStep;
	private GameObject _currentHint;


	public void Awake() {
		DontDestroyOnLoad(this.gameObject);

		script = this;
		_currentStep = PlayerPrefs.GetInt(PREFS_LINK);

		//start
		if(_currentStep == 0) {
			if(GiftManager.getInstance().getStatus() == GiftManager.INITIATING) {
				GiftManager.getInstance().onInitated += checkStatusAndRun;
				GiftManager.getInstance().onServerSync += checkStatusAndRun;
			} else {
				checkStatusAndRun();
			}
		} else {
			updateStep();
		}
	}

	private void checkStatusAndRun() {
		// Both onInitated and onServerSync lead here, so after a skip the second call returns
		// early.
		if(_currentStep != 0) {
			return;
		}

		//already has some progress, sjip of
		if((GiftManager.getInstance().getPercentageUnlocked() != 0)) {
			// Setting the step to Count makes updateStep finish the flow at once.
			_currentStep = flowItems.Count;
			PlayerPrefs.SetInt(PREFS_LINK, _currentStep);
		}

		updateStep();
	}


	//public interface
	public int getCurrentStep() {
		return _currentStep;
	}

	public void nextStep() {
		_currentStep ++;
		PlayerPrefs.SetInt(PREFS_LINK, _currentStep);

		updateStep();
	}

	public void prevStep() {
		_currentStep --;
		PlayerPrefs.SetInt(PREFS_LINK, _currentStep);

		updateStep();
	}
	//public interface end



	//private interface
	private void updateStep() {
		if (_currentHint != null) {
			_currentHint.GetComponent<IntroItem>().removeAndDestroy();
			Destroy(_currentHint);
		}

		// For example, with 4 items, step 4 > 3 ends the flow instead of indexing out of range.
		if (_currentStep > flowItems.Count - 1) {
			killIntroFlow();
			return ;
		}

		_currentHint = Instantiate( flowItems[_currentStep] ) as GameObject;
	}

	private void killIntroFlow() {
		if(onFlowComplete != null) {
			onFlowComplete();
		}

		GiftManager.getInstance().onInitated -= checkStatusAndRun;
		GiftManager.getInstance().onServerSync -= checkStatusAndRun;
		Destroy(gameObject);
	}

}
