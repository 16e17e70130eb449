/*
 * Marker line with a type tag that finds its child "text" TextMesh when it wakes.
 */
using UnityEngine;

public class Line : PoolItem
{
	protected string type = string.Empty;

	[HideInInspector]
	public TextMesh textMesh;

	public string getType()
	{
		return type;
	}

	protected override void checkIfUsedTime()
	{
	}

	public virtual void Awake()
	{
		textMesh = base.transform.Find("text").GetComponent<TextMesh>();
	}
}
