/*
 * Base for pooled pieces worn by a character. A subclass's parseItem sets itemToFollow to an
 * anchor transform and then calls the base parseItem, which reparents the piece onto that anchor
 * and layers it just above the anchor's sort value. On enable, a piece whose serverId the user
 * does not own gets the locked shader and colour. Rarity maps to fixed text, colour and drop rate.
 */
using UnityEngine;
using System.Xml.Serialization;


/**
 * base for accessories.
 * 
 */
public abstract class Accessory : PoolItem
{
	public enum Rarity
	{
		COMMON,
		RARE,
		ULTRA_RARE,
	}

	#region variable

	public Chars forChar;
	public Rarity rarity;

	[Header("Accessory vars")]
	public string serverId = string.Empty;
	public int sotingIncrementer = 1;
	

	[Header("Closet text")]
	public string headline = "pee-ping tom";
	[Multiline(3)]
	public string body = "Daddy just can’t find jeans that are low-cut enough for him.";

	/// <summary>
	/// Read by ItemSelector.updateCostume, through ClosetItem, and passed to
	/// AccessoryManager.addItemFromIndex to put this piece back on.
	/// </summary>
	[HideInInspector]
	public int managerIndex;

	private Renderer _cachedRenderer;
	protected Vector3 initialScale;
	protected Transform itemToFollow;

	#endregion variable

	public virtual void Awake()
	{
		_cachedRenderer = gameObject.GetComponent<Renderer>();
		initialScale = transform.localScale;
	}

	protected override void checkIfUsed(){
	}

	public virtual void setSortingIndex(int index){}

	public virtual void parseItem(Transform character)
	{
		// If no anchor was set, for example because a subclass does not map the character name,
		// the piece is destroyed instead of being attached.
		if (itemToFollow == null)
		{
			Destroy(gameObject);
			return;
		}
		// store rotation
		var rotOffset = transform.localRotation;
		// Setting parent keeps the world pose. The local rotation saved above and the scale taken
		// in Awake are put back so the piece keeps its authored pose relative to the anchor.
		transform.parent = itemToFollow;
		transform.localScale = initialScale;
		transform.localRotation = rotOffset;

		// make sure we are above the outfit.
		transform.GetComponent<Renderer>().sortingOrder = itemToFollow.GetComponent<CustumePoint>().sort + sotingIncrementer;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		
		if ( serverId != string.Empty && GiftManager.getInstance().doesUserHave(serverId) == false ) 
		{	
			setLocked();
		}
	}

	public virtual void setLocked ()
	{
		_cachedRenderer.material.shader = Statics.script.shaderCostumesLocked;
		_cachedRenderer.material.color = GameEnd.script.colorLose;
	}

	public virtual void setUnlocked ()
	{
		_cachedRenderer.material.shader = Statics.script.shaderDefault;
		_cachedRenderer.material.color = Color.white;
	}

	/// <summary>
	/// Any rarity outside the three listed returns 0.
	/// </summary>
	public float getDropRate()
	{
		switch (rarity)
		{
		case Rarity.COMMON:
			return 0.200f;
		case Rarity.RARE:
			return 0.08333333333333333333333333f;
		case Rarity.ULTRA_RARE:
			return 0.050f;
		}
		return 0;
	}

	public string getRarityText()
	{
		return getTextForRarity(rarity);
	}

	public Color32 getRarityColor () {
		return getColorForRarity(rarity);
	}

	public static string getTextForRarity(Rarity rarity)
	{
		switch (rarity)
		{
		case Rarity.COMMON:
				return "COMMON";
		case Rarity.RARE:
				return "RARE";
		case Rarity.ULTRA_RARE:
			return "ULTRA RARE";
		}
		
		return string.Empty;
			}
	
	public static Color32 getColorForRarity (Rarity rarity)  
	{
		switch (rarity)
		{
		case Rarity.COMMON:
			return new Color32(184, 184, 184, 255);
		case Rarity.RARE:
			return new Color32(96, 137, 234, 255);
		case Rarity.ULTRA_RARE:
			return new Color32(241, 217, 119, 255);
		}
		
		return new Color32();
				}
}
