/*
 * Shows one accessory entry in the closet list, with a headline, body, rarity label and a lock
 * icon shown when GiftManager reports the user does not own the item. Awake finds the child parts
 * by name. setHeadline updates the lock only when itemScriptRef is set, so it must be assigned
 * before that call. Ultra-rare entries spawn repeating sparkle effects.
 */
using UnityEngine;

public class ClosetItem : PoolItem {

	private Transform _cachedTransformRarity;
	private TextMesh _headline;
	private TextMesh _body;
	private TextMesh _rarity;
	private Vector2 _raritySize;
	private Vector3 _glamourOffset;

	private GameObject _iconLocked;

	public Accessory itemScriptRef;

	public void Awake () {
		_cachedTransformRarity = transform.Find ("closet-item-rarity");
		_headline = transform.Find ("closet-item-headline").GetComponent<TextMesh> ();
		_rarity = _cachedTransformRarity.GetComponent<TextMesh> ();
		_body = transform.Find ("closet-item-body").GetComponent<TextMesh> ();
		_iconLocked = transform.Find ("icon-locked").gameObject;

		_raritySize = _rarity.GetComponent<Renderer> ().bounds.size;
		// Sparkles start 48% of the label's width to the right and half its height down, so a 2 by
		// 1 label gives an offset of (0.96, -0.5).
		_glamourOffset = new Vector3 (_raritySize.x * 0.48f, _raritySize.y * -0.5f, 0);
	}

	protected override void checkIfUsed () {
	}

	public void makeNatural () {
		setLocked (false);
	}

	private void setLocked (bool locked) {
		if (_iconLocked == null || itemScriptRef == null) {
			if (!locked) {
				_iconLocked.SetActive (false);
			}
			return;
		}

		if (locked) {
			// Places the icon 0.4 units past the headline's rendered width and keeps its current
			// y.
			_iconLocked.transform.localPosition = new Vector2 (_headline.GetComponent<Renderer>().bounds.size.x + 0.4f, _iconLocked.transform.localPosition.y);	
			_iconLocked.SetActive (true);
		}
		else {
			_iconLocked.SetActive (false);
		}
	}

	public void setHeadline (string txt) {
		_headline.text = txt.Replace ("<br>", "\n").ToUpper ();

		if (itemScriptRef != null) {
			if (GiftManager.getInstance ().doesUserHave (itemScriptRef.serverId)) {
				setLocked (false);
			}
			else {
				setLocked (true);
			}
		}
	}

	public void setBody (string txt) {
		_body.text = txt.Replace ("<br>", "\n");
	}

	public void setRarity (Accessory.Rarity value) {
		_rarity.text = Accessory.getTextForRarity (value);
		_rarity.color = Accessory.getColorForRarity (value); 

		// Cancelling first stops any sparkle loop left from an earlier setRarity call.
		CancelInvoke ("glamour");
		if (value == Accessory.Rarity.ULTRA_RARE) {
			InvokeRepeating ("glamour", 0.2f, 0.2f);
		}
	}

	private void glamour () {
		// About half of the 0.2 s ticks spawn a sparkle, which is roughly 2.5 per second.
		if (Random.value < 0.5f) {
			GlamourManager.script.addGlamour (_cachedTransformRarity.position + _glamourOffset, _raritySize.x, _raritySize.y, GlamourManager.script.prefabGlamourGoldText);
		}
	}
}
