/*
 * Runs one pooled gift that the player opens by dragging its lid off and then tapping. OnEnable
 * resets all per-use state and reattaches the lid. Nothing reacts until allowUnwrap is called. In
 * Update, the first press detaches the lid and pulls it toward a cursor-following anchor with a
 * spring joint. The first release, or 0.3 s after the press, drops the joint, and
 * makeSureGiftIsReleaved then pushes the lid away. The "empty-gift" id blows up as soon as the lid
 * is 3.5 units away. Other gifts show a rarity effect until a later tap blows the box up, and
 * fireOnGiftUnwrapped returns the gift to the pool one second later.
 */
using UnityEngine;
using System;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GiftUnwrapable : PoolItem{

	public delegate void OnGiftUnwrapped();
	public event OnGiftUnwrapped onGiftUnwrapped;
	public event OnGiftUnwrapped onGiftFound;

	public GameObject prefabEffectCommon;
	public GameObject prefabEffectRare;
	public GameObject prefabEffectURare;

	private Transform _cachedTransform;
	/// <summary>
	/// Set by allowUnwrap and cleared by OnEnable; Update does nothing while it is false.
	/// </summary>
	private bool _unwrapMode = false;

	/// <summary>
	/// True between a press and its release.
	/// </summary>
	private bool _isDown = false;

	private Vector3 _startPos;
	private Vector3 _litStartPos;

	private Vector3 _rotationRand = new Vector3(0, 0, 10);
	private Vector3 _rotationKnotRand = new Vector3(0, 0, 20);

	private Transform _lit;
	private Transform _litAnchor;
	private Transform _back;
	private Quaternion _rotationStartLit;


	private bool _hasThrown = false;

	private float _startDragTime;
	private float _throwStartTime;

	private SpringJoint2D _joint;

	private Vector3 _jointOffset;

	private Transform _cachedTransformConnectPos;

	private GameObject _accessory;

	private Transform _knot;

	private Transform _corner1;
	private Transform _corner2;

	private bool _hasCollided = false;

	private Vector3 _backStartScale;

	private bool _giftOpened = false;

	private string _giftId;

	private GameObject _goldEffect;

	private bool _goldMode = false;
	private bool _hasTappedInGoldMode = false;
	private float _timeSinceGoldModeStart;

	/// <summary>
	/// Record whether the first press and the first release of this use have happened, so the drag
	/// setup and the throw each run once.
	/// </summary>
	private bool _wasDown = false;
	private bool _wasUp = false;

	private AudioSource _unwrapSound;
	private float _timeSinceStart;

	private GameObject _shadow;

	public void Awake(){
		_cachedTransform = transform;

		_lit = transform.Find("gift-lit");
		_back = transform.Find("gift-case");

		_rotationStartLit = _lit.transform.localRotation;

		_joint = _lit.GetComponent<SpringJoint2D>();

		_litAnchor = transform.Find("lit-anchor");

		_cachedTransformConnectPos = _lit.Find("connect-pos");

		_knot = _lit.Find("gift-knot");

		_corner1 = _back.Find("corner-1");
		_corner2 = _back.Find("corner-2");

		_backStartScale = _back.localScale;

		_shadow = transform.Find("shadow").gameObject;

		DontDestroyOnLoad(_lit.gameObject);
		DontDestroyOnLoad(_litAnchor.gameObject);
	}

	public override void OnEnable(){
		GetComponent<Rigidbody2D>().isKinematic = false;



		_unwrapMode = false;
		_isDown = false;
		_hasThrown = false;

		_lit.GetComponent<Rigidbody2D>().isKinematic = true;

		// Reattaches the lid and anchor, because firstDown moves them under the gift's parent.
		_lit.transform.parent = _cachedTransform;
		_litAnchor.transform.parent = _cachedTransform;

		_lit.transform.localPosition = _back.transform.localPosition;
		_lit.transform.localRotation = _rotationStartLit;

		_joint.enabled = false;

		_litAnchor.gameObject.SetActive(true);
		_lit.gameObject.SetActive(true);

		_hasCollided = false;

		_back.localScale = _backStartScale;
		_back.GetComponent<Renderer>().enabled = true;

		_giftOpened = false;

		_goldMode = false;

		_hasTappedInGoldMode = false;

		_wasDown = false;
		_wasUp = false;

		_unwrapSound = null;

		_timeSinceGoldModeStart = 0f;

		_shadow.SetActive(true);

		// Random tilts: the knot gets a z rotation within ±20° and the box within ±10°.
		_knot.localRotation = Quaternion.Euler(_rotationKnotRand * UnityEngine.Random.Range(-1f, 1f));
		_cachedTransform.localRotation = Quaternion.Euler(_rotationRand * UnityEngine.Random.Range(-1f, 1f));


		base.OnEnable();
	}

	public void OnCollisionEnter2D(Collision2D collision){
		// Only the first collision after enabling plays the sound and spawns dirt.
		if(_hasCollided) return;
		_hasCollided = true;
		SoundEffects.script.play(SoundEffects.script.fall1, 0.5f, true);

		// forceUp lies in [2,4]. With 3, dirt flies (3,3) from corner 1 and (-3,3) from corner 2,
		// 4 to 10 pieces each.
		float forceUp = 2f + UnityEngine.Random.value * 2f;

		DirtManager.script.addDirt(new Vector3(forceUp, forceUp, 0), _corner1.position, Mathf.RoundToInt(UnityEngine.Random.Range(4f, 10f)));
		DirtManager.script.addDirt(new Vector3(-forceUp, forceUp, 0), _corner2.position, Mathf.RoundToInt(UnityEngine.Random.Range(4f, 10f)));
	}

	public override void putBackInPool(){
		_litAnchor.gameObject.SetActive(false);
		_lit.gameObject.SetActive(false);

		// Drops the handler that addGoldEffect subscribes; removing a handler that is not
		// subscribed has no effect.
		MainUI.script.effectBtnWalkIn.onUseTapEarly -= onNavigateToWardrope;

		removeAccessory();
		removeGoldEffect();

		base.putBackInPool();
	}

	private void removeGoldEffect(){
		if(_goldEffect != null){
			_goldEffect.GetComponent<GiftGoldEffect>().remove();
			_goldEffect = null;
		}
	}

	private void removeAccessory(){
		if(_accessory != null){
			_accessory.GetComponent<PoolItem>().putBackInPool();
			_accessory = null;
		}
	}

	public void allowUnwrap(){
		if(_unwrapMode) return;
		_timeSinceStart = 0f;
		_unwrapMode = true;
	}

	public void Update(){
		if(!_unwrapMode) return;

		_timeSinceStart += Time.deltaTime;
		// Input is ignored for the first 0.3 s after allowUnwrap.
		if(_timeSinceStart < 0.3f) return;

		if(_goldMode){
			_timeSinceGoldModeStart += Time.deltaTime;
		}

		if(Input.GetMouseButtonDown(0) && !MainUI.script.clickUsed){
			down();
		}else{
			// Until the first release, the release is forced 0.3 s after firstDown set
			// _startDragTime, even if the button is still held.
			float duration = Time.time - _startDragTime;
			if(!_wasUp && duration > 0.3f){
				up();
			}else{
				if(Input.GetMouseButtonUp(0)){
					up();
				}
			}
		}

		// Called every frame once the 0.3 s gate passes, after the press and release checks.
		makeSureGiftIsReleaved();
		updateDrag();

		if(_unwrapSound != null){
			updateSounds();
		}
	}

	private void updateSounds(){
		// Speed is the larger axis of the lid's velocity, and speeds under 2 count as 0.
		float velocity = Mathf.Max(Mathf.Abs(_lit.GetComponent<Rigidbody2D>().velocity.x), Mathf.Abs(_lit.GetComponent<Rigidbody2D>().velocity.y));
		if(velocity < 2f) velocity = 0f;

		float pitch = velocity * 0.15f;
		float minPitch = 0.7f;
		float maxPitch = 1.2f;
		float pitchRange = maxPitch - minPitch;
		if(pitch > maxPitch){
			pitch = maxPitch;
		}else if(pitch < minPitch){
			pitch = minPitch;
		}
		// Maps the clamped pitch [0.7,1.2] onto 0..1. At speed 6, pitch is 0.9 and the value is
		// 0.4, giving volume 0.36. At speed 10, pitch clamps to 1.2 and volume is 0.9. Below about
		// 4.67, volume is 0 and the pitch is left as it was.
		float squeczedPitch = (1f / pitchRange) * (pitch - minPitch);

		if(squeczedPitch > 0.02f){
			_unwrapSound.pitch = pitch;
		}
		_unwrapSound.volume = squeczedPitch * 0.9f;
	}

	private void down(){
		if(_isDown) return;

		_isDown = true;

		if(!_wasDown){
			_wasDown = true;
			firstDown();
		}
	}

	private void up(){
		if(!_isDown) return;

		_isDown = false;
		// A closing tap counts only once, after gold mode has run for more than 2 s.
		if(_goldMode && _timeSinceGoldModeStart > 2f && !_hasTappedInGoldMode){
			_hasTappedInGoldMode = true;
			closeTapInGoldMode();
		}

		if(!_wasUp){
			_wasUp = true;
			firstUp();
		}
	}

	private void firstDown(){
		// Runs first so that _giftId is set before anything uses it.
		onUnwrapStarted();
		_startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		// Moves the lid and anchor out from under the box so they can move on their own.
		_lit.transform.parent = _cachedTransform.parent;
		_litAnchor.transform.parent = _cachedTransform.parent;

		_lit.GetComponent<Rigidbody2D>().isKinematic = false;

		_litStartPos = _lit.transform.position;

		_litAnchor.transform.position = _litStartPos;

		// Moves connect-pos to the click point and uses its local position as the joint anchor, so
		// the spring pulls the lid where it was clicked.
		_cachedTransformConnectPos.position = _startPos;
		_jointOffset = _cachedTransformConnectPos.localPosition;
		_joint.anchor = _jointOffset;

		_isDown = true;

		_startDragTime = Time.time;

		_joint.enabled = true;
	}



	private void firstUp(){
		startThrow();
	}

	private void updateDrag(){
		if(_wasDown && !_wasUp){
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 diff = mousePos - _startPos;

			// A mostly downward drag is turned into up-left motion. For example, a diff of
			// (0.5,-2) becomes (-0.8,0.7).
			bool backward = (diff.y < 0 && diff.y * - 1 > Mathf.Abs(diff.x));
			if (backward)
			{
				float absVal = Mathf.Abs(diff.y);
				diff.x = -absVal * 0.4f;
				diff.y = absVal * 0.35f;
			}
			
			_litAnchor.transform.position = _litStartPos + diff + _jointOffset;
		}
	}


	private void makeSureGiftIsReleaved(){
		if(_hasThrown){
			float duration = Time.time - _throwStartTime;
			// From 0.4 s after the throw, a lid within 3.5 units is pushed sideways away from the
			// box every frame. It goes left if it is left of the box and right otherwise, with
			// force 2000·deltaTime, about 33 at 60 fps.
			if(duration > 0.4f){
				if(Vector3.Distance(_cachedTransform.position, _lit.transform.position) < 3.5f){
					
					float dirX = _lit.transform.position.x - _cachedTransform.position.x < 0 ? -1f : 1;

					_lit.GetComponent<Rigidbody2D>().AddForce(new Vector2(dirX * 2000f * Time.deltaTime, 0f));
				}else{
					// Runs once, when the lid first ends up farther than 3.5 units away.
					if(!_giftOpened){
						_giftOpened = true;
						giftOpened();
					}
				}
			}
		}
	}

	public string getGiftId(){
		return _giftId;
	}

	private void onUnwrapStarted(){
		Gift gift = GiftManager.getInstance().getGift();

		_giftId = gift.id;

		Analytics.script.trackEvent("gifts:open:" + StringUtils.replaceUnderscoreWithDashes(_giftId));

		// Starts at pitch 0; updateSounds sets pitch and volume from the lid's speed from then on.
		_unwrapSound = SoundEffects.script.play(SoundEffects.script.unwrap, 0.2f, true);
		_unwrapSound.pitch = 0f;

		
		// For "empty-gift", the jungle sound, the mode change and onGiftFound are skipped.
		if(_giftId != "empty-gift"){
			SoundEffects.script.play(SoundEffects.script.jungleSounds2, -1, true);
			MainUI.script.setMode(MainUI.script.modeUnwrap);
			if(onGiftFound != null) onGiftFound();
		}
	}

	private void startThrow(){
		if(_hasThrown) return;
		_hasThrown = true;

		// Disabling the joint lets the lid fly on with its current velocity.
		_joint.enabled = false;
		_throwStartTime = Time.time;
		if(_giftId != "empty-gift"){
			addGoldEffect();
		}
	}

	private void giftOpened(){
		// Only empty gifts finish here; other gifts wait for closeTapInGoldMode.
		if(_giftId == "empty-gift"){
			blowUpGift();
			fireOnGiftUnwrapped();
		}
	}


	private void closeTapInGoldMode(){
		SoundEffects.script.stop(SoundEffects.script.jungleSounds2);
		MainUI.script.setMode(MainUI.script.modeClose);

		FrontConfetti.script.dropDelay = 0.5f;

		FrontConfetti.script.remove();

		Invoke("removeGoldEffect", 0f);
		blowUpGift();
		fireOnGiftUnwrapped();
	}

	private void blowUpGift(){
		// Freezing the box stops physics from moving it during the tween.
		GetComponent<Rigidbody2D>().isKinematic = true;


		SoundEffects.script.play(SoundEffects.script.explosion, 0.8f, true);
		// Tweens the box over 0.1 s toward a scale 0.2 smaller in x and y, then calls
		// onGiftExpanded.
		HOTween.To(_back, 0.1f, new TweenParms().Prop("localScale", _backStartScale + new Vector3(-0.2f, -0.2f, 0f)).Ease(EaseType.EaseInBack).OnComplete(onGiftExpanded) );
	}

	private void addGoldEffect(){
		// The gold effect is set up at most once per use.
		if(_goldMode) return;
		
		_goldMode = true;

		GameObject accessory = AccessoryManager.script.getItemById(_giftId);
		Accessory acc = accessory.GetComponent<Accessory>();

		GameObject prefabToUse = null;

		// Rarity picks the effect prefab. Ultra rare also drops front confetti, and an unlisted
		// rarity uses the common prefab.
		switch(acc.rarity){
			case Accessory.Rarity.COMMON:
				prefabToUse = prefabEffectCommon;
				break;
			case Accessory.Rarity.RARE:
				prefabToUse = prefabEffectRare;
				break;
			case Accessory.Rarity.ULTRA_RARE:
				prefabToUse = prefabEffectURare;
				FrontConfetti.script.dropDelay = 0.25f;
				FrontConfetti.script.add(-1f);
				break;
			default:
				prefabToUse = prefabEffectCommon;
				break;
		}

		// Takes the effect from the pool, places it at (0,-2,0) and fills in the accessory's
		// headline and rarity text.
		_goldEffect = Pool.get(prefabToUse, false).gameObject;
		GiftGoldEffect goldEffect = _goldEffect.GetComponent<GiftGoldEffect>();
		_goldEffect.GetComponent<Transform>().position = new Vector3(0, -2, 0);

		goldEffect.title = acc.headline;
		goldEffect.rarity = acc.getRarityText();

		// putBackInPool removes this subscription.
		MainUI.script.effectBtnWalkIn.onUseTapEarly += onNavigateToWardrope;
	}

	private void onNavigateToWardrope(){
		GameObject accessory = AccessoryManager.script.getItemById(_giftId);
		Accessory acc = accessory.GetComponent<Accessory>();

		Chars linkedChar = acc.forChar;

		// DADDY and HORSE store their level name as the last character; other characters leave the
		// setting unchanged.
		switch(linkedChar){
			case Chars.DADDY:
				PlayerPrefs.SetString("settings-last-char", "level_1");
			break;
			case Chars.HORSE:
				PlayerPrefs.SetString("settings-last-char", "level_2");
				break;
			default:
				break;
		}

		AccessoryManager.script.setChar(linkedChar);
		// Equips only this accessory: it clears the current items, adds this one and saves.
		AccessoryManager.script.removeAlleItems(false);
		AccessoryManager.script.addItem(accessory, true);
		AccessoryManager.script.saveItems();
	}

	private void onGiftExpanded(){
		// Hides the box and its shadow, then flings the lid away.
		DustManager.script.addDust(_back.position, Dust.SCALE_UNWRAP, Statics.script.layerIdDefault, 8, 1f);
		_shadow.SetActive(false);

		removeAccessory();

		_joint.enabled = false;
		_back.GetComponent<Renderer>().enabled = false;

		removeLit();
	}

	private void removeLit(){
		// Applies an impulse of 50 along the direction from the box to the lid.
		_lit.GetComponent<Rigidbody2D>().AddForce((_lit.position - _back.position).normalized * 50f, ForceMode2D.Impulse);
	}

	private void fireOnGiftUnwrapped(){
		// Listeners are notified at once, and the gift returns to the pool one second later.
		Invoke("putBackInPool", 1f);
		if(onGiftUnwrapped != null) onGiftUnwrapped();
	}
}
