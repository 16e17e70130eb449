/*
 * Shows an interstitial after enough play time. While a level runs, a coroutine adds one each
 * second to a counter saved in PlayerPrefs. When GameStates reports the level character ready and
 * the counter has reached minSecsToWait, an ad is shown and the counter reset. Because the counter
 * is saved, time adds up across levels and sessions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InterstitialSpawner : MonoBehaviour
{
	private IEnumerator _routine;

	private bool _isCounting = false;

	private InterstitialBanners _system;

	private bool _isListening = false;

	/// <summary>
	/// Seconds of level time required. Example: 60 seconds in one level and 45 in the next give
	/// 105, so the ad shows at the next character-ready event.
	/// </summary>
	public int minSecsToWait = 100;
	
	// Use this for initialization
	public void init(InterstitialBanners system)
	{
		_system = system;
		_system.getSystem().init();
		_system.getSystem().preload();

		addListeners();
	}

	public void OnDestroy()
	{
		removeListeners();
	}
	
	public void stopSpawner() {
		removeListeners();
		stopCounting();
	}

	public void startSpawner() {
		addListeners();
	}

	private void addListeners() {
		// The flag stops repeated startSpawner calls from subscribing twice.
		if (_isListening) {
			return;
		}

		ManagerTransition.script.onLevelStarted += startCounting;
		ManagerTransition.script.onLevelClosed += stopCounting;

		GameStates.onLevelCharacterReady += checkAndShowInter;

		_isListening = true;
	}

	private void removeListeners() {
		if (!_isListening) {
			return;
		}

		ManagerTransition.script.onLevelStarted -= startCounting;
		ManagerTransition.script.onLevelClosed -= stopCounting;

		GameStates.onLevelCharacterReady -= checkAndShowInter;

		_isListening = false;
	}

	private void startCounting() {
		// Guarded so only one counting coroutine runs at a time.
		if (_isCounting) {
			return;
		}

		_routine = incCounter();

		StartCoroutine(_routine);

		_isCounting = true;
	}
	
	private void stopCounting() {
		if (!_isCounting) {
			return;
		}

		StopCoroutine(_routine);

		_isCounting = false;
	}

	private IEnumerator incCounter()
	{
		while (true) {
			// The first increment happens at once, before the first one-second wait.
			setCounter(getCounter() + 1);

			yield return new WaitForSeconds(1 );
		}
	}

	private void checkAndShowInter() {
		if (getCounter() >= minSecsToWait) {
			_system.getSystem().showAd();
			setCounter(0);
		}
	}

	private void setCounter(int value) {
		PlayerPrefs.SetInt("ads-inter-spawn-counter", value);
	}

	private int getCounter() {
		return PlayerPrefs.GetInt("ads-inter-spawn-counter");
	}
}
