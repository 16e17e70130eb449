/*
 * Runs a vertical, wrapping closet list: one pooled ClosetItem per active accessory, plus a
 * leading natural entry, stacked one screen height apart under the 'scroller' child. Dragging
 * moves the scroller directly. On release, applyScrollEase tweens it to a whole item, and a tap on
 * the collider steps one item. updatePositions wraps items around so the list seems endless. Every
 * 0.1 seconds, updateCostume turns the scroller height into an item index and dresses the
 * character through AccessoryManager. The list is rebuilt whenever CharacterSelector reports a new
 * character.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO.IsolatedStorage;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core.Easing;

public class ItemSelector : MonoBehaviour
{
	public GameObject touchController;
	public GameObject prefabClosetItem;

	public int updateFrameCount = 10;
	public float throwAmount = 2.0f;
	/// <summary>
	/// This flag is false from the start of a drag until a snap tween starts. Update uses the false
	/// state after a drag ends to run applyScrollEase exactly once.
	/// </summary>
	private bool _isEasing = true;

	private TouchSwipeController _touchComponent;
	private AccessoryManager _accManager;
	private CharacterSelector _charSelector;
	private Vector3 _itemSpacing = new Vector3(0, -5, 0);
	private float _listHeight;
	private int _updateCount;
	private Vector3 _scrollEase = new Vector3(0, 1, 1);
	private Tweener _scrollTweener;
	private int _numOfItems;
	private int _currentItemId;
	private Transform _cachedTransform;
	private List<Transform> infoContainer;
	private int _accItemId;

	public void Start()
	{
		_cachedTransform = transform.Find("scroller");
		_touchComponent = touchController.GetComponent<TouchSwipeController>();
		_accManager = AccessoryManager.script;
		_charSelector = CharacterSelector.script;
		if (_charSelector != null)
		{
			_charSelector.onNewCharacter += reload;
		}
		_itemSpacing = new Vector3(0, -Statics.script.screenH, 0);
		build();

		InvokeRepeating("updateCostume", 0.1f, 0.1f);
	}

	public void Update()
	{
		// if touchcomponent is active move scroll with velocity * drag distance.
		if (_touchComponent.isDragging())
		{
			if(_isEasing) 
			{
				stopScrollEase();
			}
 			_cachedTransform.position -= Vector3.Scale(_touchComponent.deltaPos, _scrollEase);
		}
		// if touchcompnent is not active and scroll position not in edge, ease to closes non-edgy part.
		else if (_isEasing == false)
		{
			applyScrollEase();
		}

		// updateFrameCount must be positive; with the default 10, the wrap-around runs every tenth
		// frame while no drag is active.
		_updateCount = (_updateCount + 1) % updateFrameCount;
		if (_isEasing && _updateCount == 0) 
		{
			updatePositions();
		}

		// A release with no swipe direction counts as a tap. Screen y grows upward, so a tap in
		// the lower half goes to the next item and one in the upper half to the previous.
		if ( Input.GetMouseButtonUp(0) && _touchComponent.dir == string.Empty && ManagerTransition.script.isLoading() == false) 
		{
			var touchPos = (Vector2) Statics.script.cameraUI.ScreenToWorldPoint(Input.mousePosition);

			if (GetComponent<Collider2D>().OverlapPoint(touchPos)) 
			{
				if( Input.mousePosition.y < Screen.height * 0.5f ) 
				{
					gotoNextItem();
				} 
				else 
				{
					gotoPreviousItem();
				}
			}
		}
	}

	public void OnDestroy()
	{
		if (_scrollTweener != null)
		{
			_scrollTweener.Kill();
		}
		if (_charSelector)
		{
			_charSelector.onNewCharacter -= reload;
		}
	
		clearList (true);
	}

	private void applyScrollEase()
	{
		_isEasing = true;
		
		// Example: a lastDeltaPos.y of -0.8 with throwAmount 2 gives steps round(1.6) = 2 and a
		// duration of 0.66 seconds.
		float duration = 0.5f + Mathf.Abs(_touchComponent.lastDeltaPos.y) * 0.2f;
		int steps = (int)Mathf.Round(_touchComponent.lastDeltaPos.y * -1 * throwAmount);

		if (steps == 0)
		{
			// A slow release still moves one item when the drag covered more than 15% of the
			// screen height: a positive drag distance steps back and a negative one steps forward.
			if (_touchComponent.dragDist.y > Statics.script.screenH * 0.15) 
			{
				steps = -1;
			} 
			else if (_touchComponent.dragDist.y < -Statics.script.screenH * 0.15) 
			{
				steps = 1;
			}
		}

		if (steps < 0) 
		{
			SoundEffects.script.play(SoundEffects.script.transition, 0.2f, true);
		} else {
			SoundEffects.script.play(SoundEffects.script.transitionReversed, 0.2f, true);
		}

		// _currentItemId has no bounds. The target y is that id times the screen height, and
		// wrapping is left to updatePositions and updateCostume.
		_currentItemId += steps;

		float goToPos = _currentItemId * Statics.script.screenH;
		
		_scrollTweener = HOTween.To(
			_cachedTransform,
			duration,
			new TweenParms().
				Prop("position", new Vector3(0, goToPos, 0)).
				Ease(EaseType.EaseOutExpo)
		);
	}

	private void gotoNextItem()
	{
		// Killing the running tween first lets the new one start from the current position, and
		// setting _isEasing keeps Update from snapping again.
		stopScrollEase();
		_isEasing = true;

		var duration = 0.5f;
		
		_currentItemId += 1;
		
		float goToPos = _currentItemId * Statics.script.screenH;

		SoundEffects.script.play(SoundEffects.script.transitionReversed, 0.2f, true);
		
		_scrollTweener = HOTween.To(
			_cachedTransform,
			duration,
			new TweenParms().
				Prop("position", new Vector3(0, goToPos, 0)).
				Ease(EaseType.EaseOutExpo)
		);
	}

	private void gotoPreviousItem()
	{
		stopScrollEase();
		_isEasing = true;
		
		var duration = 0.5f;
		
		_currentItemId -= 1;
		
		float goToPos = _currentItemId * Statics.script.screenH;

		SoundEffects.script.play(SoundEffects.script.transition, 0.2f, true);
		
		_scrollTweener = HOTween.To(
			_cachedTransform,
			duration,
			new TweenParms().
				Prop("position", new Vector3(0, goToPos, 0)).
				Ease(EaseType.EaseOutExpo)
		);
	}

	private void stopScrollEase()
	{
		_isEasing = false;
		if (_scrollTweener != null)
		{
			_scrollTweener.Kill();
			_scrollTweener = null;
		}
	}

	private void updatePositions()
	{
		if( _numOfItems == 0) 
		{
			return;
		}

		// _listHeight is negative (item count times minus the screen height), so topOfList is the
		// lower bound. Each item shifts by whole list heights until it lies within those bounds.
		// Example: with 3 items 10 high and the scroller at 40, the bounds are -55 and -25, and an
		// item at -20 moves to -50.
		var topOfList = _listHeight * 0.5f - _cachedTransform.position.y;
		var bottomOfList = -_listHeight * 0.5f - _cachedTransform.position.y;
		for (int i = 0; i < _numOfItems; i++)
		{
			while (infoContainer[i].localPosition.y < topOfList)
			{
				infoContainer[i].localPosition -= new Vector3(0, _listHeight, 0);
			}
			
			while (infoContainer[i].localPosition.y > bottomOfList)
			{
				infoContainer[i].localPosition += new Vector3(0, _listHeight, 0);
			}
		}
	}

	private void updateCostume() 
	{
		if (_numOfItems == 0)
		{
			return;
		}

		// _itemSpacing.y is minus the screen height H, so a scroller at i·H gives -i-1 before the
		// modulo. A negative remainder is lifted by _numOfItems and then mirrored. Example: 3
		// items at 4·H give -5 % 3 = -2, then 1, then 3 - 1 - 1 = 1, which is 4 mod 3.
		int itemIndex = Mathf.RoundToInt((_cachedTransform.position.y - _itemSpacing.y) / _itemSpacing.y) % _numOfItems;
		if(itemIndex < 0)
		{
			itemIndex += _numOfItems;
		}
		itemIndex = _numOfItems - itemIndex - 1;

		if (itemIndex != _accItemId)
		{
			_accItemId = itemIndex;

			// Index 0 is the natural entry. Any other index looks up the accessory behind that row
			// and adds it by its managerIndex.
			if (_accItemId == 0)
			{
				_accManager.removeAlleItems(true);
			}
			else
			{
				_accManager.removeAlleItems(false);
				int managerIndex = infoContainer[_accItemId].gameObject.GetComponent<ClosetItem>().itemScriptRef.managerIndex;
				_accManager.addItemFromIndex(managerIndex, true);
			}
		}
	}
	
	private void build() 
	{
		buildList();
	}

	public void reload()
	{
		stopScrollEase();
		clearList();

		buildList();
	}
	
	private void buildList()
	{
		List<GameObject> wornColls = _accManager.getActiveAccessories();
		int numOfCollsWorn = wornColls.Count;

		_numOfItems = numOfCollsWorn + 1; // plus the natural one.

		infoContainer = new List<Transform>();

		Accessory acc_script = null;
		GameObject item = null;
		_cachedTransform.position = new Vector3(0, 0, 0);

		Vector3 itemPos = new Vector3();
		itemPos.x = -Statics.script.halfScreenW + 0.8f;
		
		item = getClosetItem("ALL NATURAL", getNakedText(), Accessory.Rarity.COMMON);
		item.GetComponent<ClosetItem>().makeNatural();
		item.transform.position = itemPos;
		itemPos += _itemSpacing;
		
		infoContainer.Add(item.transform);

		for (int i = 1; i < _numOfItems; i++)
		{
			acc_script = wornColls[i - 1].GetComponent<Accessory>();
			item = getClosetItem( acc_script.headline, acc_script.body, acc_script.rarity, acc_script );
			infoContainer.Add(item.transform);
		}

		// Sorting keeps the natural entry, which has no accessory, first. The rest are positioned
		// only after sorting, so the screen order follows the sort.
		infoContainer.Sort(containerSortOrder);

		for (int i = 1; i < _numOfItems; i++)
		{
			infoContainer[i].position = itemPos;
			itemPos += _itemSpacing;
		}

		_listHeight = itemPos.y;

		// The list opens on the row whose accessory matches the serverId of the first item
		// AccessoryManager reports, or on the natural entry when there is none.
		_currentItemId = getCurrentItemIdFromManager();

		float goToPos = _currentItemId * Statics.script.screenH;
		
		_cachedTransform.position = new Vector3(0, goToPos, 0);

		updatePositions();
	}

	private int getCurrentItemIdFromManager()
	{
		if (_accManager.getItems().Count == 0)
		{
			return 0;
		}
		string manager_serverId = _accManager.getItems()[0].GetComponent<Accessory>().serverId;

		int len = infoContainer.Count;
		ClosetItem currentClosetItem;
		for (int i = 0; i < len; i++) 
		{
			currentClosetItem = infoContainer[i].gameObject.GetComponent<ClosetItem>();
			if (currentClosetItem.itemScriptRef == null)
			{
				continue;
				
			}
			if (currentClosetItem.itemScriptRef.serverId == manager_serverId)
			{
				return i;
			}
		}


		return 0;
	}
	
	private string getNakedText() 
	{
		Chars charId = AccessoryManager.script.getCharId();

		if (charId == Chars.DADDY)
		{	return "Daddy feels free as a bird,<br>when he wears nothing at all.";
		}

		if (charId == Chars.HORSE)
		{
			return "Horse feels free as a bird,<br>when he wears nothing at all.";
		}

		return string.Empty;
	}

	private int containerSortOrder(Transform item1, Transform item2) 
	{
		Accessory coll1 = item1.gameObject.GetComponent<ClosetItem>().itemScriptRef;
		Accessory coll2 = item2.gameObject.GetComponent<ClosetItem>().itemScriptRef;
		if (coll1 == null) 
		{
			return coll2 == null ? 0 : -1;
		}

		if (coll2 == null)
		{
			return 1;
		}

		// Owning an item subtracts 10, so owned items sort before unowned ones, and each group
		// runs COMMON, RARE, ULTRA_RARE. Example: an owned RARE scores -9 against 0 for an unowned
		// COMMON. List.Sort is not stable, so equal scores may swap.
		int compareVal1 = (int)coll1.rarity - (GiftManager.getInstance().doesUserHave(coll1.serverId)? 10:0);
		int compareVal2 = (int)coll2.rarity - (GiftManager.getInstance().doesUserHave(coll2.serverId) ? 10 : 0);

		if (compareVal1 < compareVal2) 
		{
			return -1;
		}

		return compareVal1 > compareVal2 ? 1 : 0;
	}

	private GameObject getClosetItem(string headline, string body, Accessory.Rarity rarity, Accessory scriptRef = null)
	{
		var gameObj = Pool.get(prefabClosetItem).gameObject;
		
		ClosetItem script = gameObj.GetComponent<ClosetItem>();
		script.itemScriptRef = scriptRef;
		script.setHeadline(headline);
		script.setBody(body);
		script.setRarity(rarity);

		gameObj.transform.parent = _cachedTransform;

		return gameObj;
	}

	private void clearList(bool dispose = false)
	{
		if (dispose)
		{
			Pool.destroyByType(prefabClosetItem);
		}
		else
		{
			Pool.putAllBackOfType(prefabClosetItem);
		}
		// With the count at zero, updatePositions and updateCostume return at once until buildList
		// runs again.
		_numOfItems = 0;

		if( infoContainer != null ) 
		{
			infoContainer.Clear();
		}
	}
}
