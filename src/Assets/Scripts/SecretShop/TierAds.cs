/*
 * Shop tier that shows its "line" child 0.8 s after add and hides it and the max-reached hint on
 * remove.
 */
using UnityEngine;

public class TierAds : Tier
{
	private Transform _maxReachedText;

	private HintMessage _reachedTextScript;

	private Transform _line;

	public void Awake()
	{
		_maxReachedText = base.transform.Find("max-reached");
		_line = base.transform.Find("line");
		_line.gameObject.SetActive(value: false);
		_reachedTextScript = _maxReachedText.gameObject.GetComponent<HintMessage>();
	}

	public override void add()
	{
		Invoke("showLine", 0.8f);
		base.add();
	}

	private void showLine()
	{
		_line.gameObject.SetActive(value: true);
	}

	public override void remove()
	{
		// Cancelling stops a pending showLine from bringing the line back after removal.
		CancelInvoke("showLine");
		_line.gameObject.SetActive(value: false);
		_reachedTextScript.hide();
		base.remove();
	}

	public void displayMaxReached()
	{
		_reachedTextScript.show();
	}
}
