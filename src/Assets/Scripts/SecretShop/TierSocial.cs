/*
 * Shop tier whose logo follows the top pack upward and whose "line" child appears 0.8 s after add.
 */
using UnityEngine;

public class TierSocial : Tier
{
	private Transform _logo;

	private Transform _line;

	private Vector3 _logoStartPosition;

	/// <summary>
	/// Replaces the base setup entirely: only the logo and line are looked up, and the text
	/// transforms stay unset.
	/// </summary>
	protected override void setupTransforms()
	{
		_logo = base.transform.Find("logo");
		_line = base.transform.Find("line");
		_line.gameObject.SetActive(value: false);
		_logoStartPosition = _logo.position;
	}

	public void Awake()
	{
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
		CancelInvoke("showLine");
		_line.gameObject.SetActive(value: false);
		base.remove();
	}

	public override void Update()
	{
		// The logo never drops below its start height; it rises only with followPack.
		_logo.position = new Vector2(_logo.position.x, Mathf.Max(_logoStartPosition.y, followPack.position.y));
	}

	public void displayMaxReached()
	{
	}
}
