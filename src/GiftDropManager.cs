/*
 * While a level runs, spawns collectable gifts ahead of the character and collects them as it
 * passes. add resets state and runs drop every 0.3 s. drop first collects gifts the character has
 * reached. Once the distance passes the last submit point plus a random 8 to 20 interval, it rolls
 * how many regular and golden gifts to drop and spawns them one per frame. Closing the level
 * cancels drop and returns all gifts to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GiftDropManager : MonoBehaviour
{
	//properties
	private float _dropChangeOutOf1=0.25f;
	private float _goldChangeOutOf1=0.02f;
	
	private const float _checkInterval=0.3f;
	//how many gifts can be dropped at once (because distance between submits can be long)
	private const int _maxDropIterations=5;
	//every each x meters we increase a _maxDropIterations maximum by 1 point
	private const float _dropIterationIncreaseDist=30;
	//number of collectable gifts on screen
	private const int _maxPacks=50;
	
	private Vector3 _dropOffsetRandom = new Vector3 (2, 1, 0);
	private Vector3 _defaultSize = new Vector3 (1, 1, 0);

	//required
	public static GiftDropManager script=null;	
	//precache
	public GameObject prefabGiftRegular;
	public GameObject prefabGiftGolden;
	private List<Transform> _gifts = new List<Transform> ();	
	private float _lastSubmitDistance=0;
	private float _interval=0;
	private Vector3 _dropOffset;
	private bool _haveItAll=false;

	public void Start() {
		_dropOffset= new Vector3 (15, 10, 0);
		// The settings scale both chances once here, so afterwards the fields hold the effective
		// chances.
		_dropChangeOutOf1*=Settings.DROP_RATE_SCALE;
		_goldChangeOutOf1*=Settings.GOLDEN_DROP_RATE_SCALE;
		
		script=this;
		DontDestroyOnLoad (this);
		GameStates.onLevelCharacterReady+=add;		
		ManagerTransition.script.onLevelClosed+=remove;
		gameObject.SetActive (false);
	}

	private void add(){
		gameObject.SetActive (true);
		Pool.putAllBackOfType (prefabGiftRegular);
		Pool.putAllBackOfType (prefabGiftGolden);
		_lastSubmitDistance = 0;
		_gifts.Clear ();
		_interval = 0;
		// This is the only place the flag is set and it is never cleared, so once true, later
		// levels skip drops too.
		if (GiftManager.getInstance().getStatus()==GiftManager.YOU_HAVE_IT_ALL){
			_haveItAll=true;
		}
		InvokeRepeating ("drop",_checkInterval, _checkInterval);
	}

	private void remove(){
		CancelInvoke ("drop");
		gameObject.SetActive (false);
		Pool.putAllBackOfType (prefabGiftRegular);
		Pool.putAllBackOfType (prefabGiftGolden);
	}

	private float getNextInterval(){		
		return Random.Range (8f, 20f);
	}
	
	private void drop(){
		// Drops nothing once the player has every gift or already holds _maxPacks available gifts.
		if (this._haveItAll || GiftManager.getInstance().getNumberOfAvailableGifts() >= _maxPacks){
			return;
		}
		collectGifts ();
		if (Character.script){
			spawnGifts(Character.script.getCurrDistance());
		}
	}
	
	private void collectGifts(){
		int count = _gifts.Count;
		if (count==0){
			return;
		}
		float charDist = Character.script.getCharacterDistance ();		
		Transform gift=null;
		// Removing at i and stepping i and count back keeps the loop from skipping the gift that
		// shifts into slot i.
		for (int i=0; i<count; i++){
			gift = _gifts[i];
			// A gift counts as reached once the character's distance passes the x of its child
			// named check.
			if (charDist>gift.Find("check").position.x){
				_gifts.RemoveAt(i);
				count--;
				i--;
				collectGift(gift.gameObject);
			}
		}
	}
	
	private void spawnGifts(float distance){
		// The submit point advances by the old interval, not to the current distance. After a long
		// gap, several checks in a row can therefore fire. Because _interval starts at 0, the
		// first check fires at any positive distance.
		if (distance>_lastSubmitDistance + _interval){
			_lastSubmitDistance+=_interval;
			_interval=getNextInterval();
			// Rolls once per 30 distance, rounded, capped at 5 and at least 1. For example,
			// distance 80 gives round(2.67)=3 rolls and distance 200 gives 7, capped to 5.
			int amountToDrop = Mathf.Min (_maxDropIterations, Mathf.RoundToInt (distance / _dropIterationIncreaseDist));
			int dropRegular=0;
			int dropGolden=0;
			if (amountToDrop<=0){
				amountToDrop=1;
			}			
			for (;amountToDrop>0;amountToDrop--){
				//drop new gift
				if (Random.value<_dropChangeOutOf1){
					if (Random.value<_goldChangeOutOf1){
						//gift golden
						dropGolden++;
					}else{
						//gift regular
						dropRegular++;
					}
				}
			}			
			if (dropRegular!=0){
				Analytics.script.trackEvent("gifts:drop", dropRegular);
				StartCoroutine ("addGiftsRegularCoroutine",dropRegular);
			}			
			if (dropGolden!=0){
				Analytics.script.trackEvent("gifts:drop-golden", dropGolden);
				StartCoroutine("addGiftsGoldenCoroutine",dropGolden);
			}			
		}
	}

	private void collectGift(GameObject gift){
		Vector3 pos = gift.transform.position;
		SoundEffects.script.play (SoundEffects.script.explosion, -1, true).volume = 0.9f;
		gift.GetComponent<PoolItem> ().putBackInPool ();
		if (gift.gameObject.GetComponent<GiftDrop>().type == GiftDrop.GiftType.GOLDEN) {
			GiftManager.getInstance().giveGiftsGolden(1);
		} else {
			GiftManager.getInstance().giveGiftsRegular(1);
		}
		DustManager.script.addDust(pos,Dust.SCALE_DROP, Statics.script.layerIdDefault, 3, 0.2f);
	}

	private IEnumerator addGiftsRegularCoroutine(int amount){
		GameObject gift=null;
		// The base position is read once, so a whole batch uses where the character was when the
		// coroutine started.
		Vector3 pos = Character.script.body.transform.position;
		while (amount>0){
			amount--;
			gift = Pool.get(prefabGiftRegular).gameObject;
			// One random factor scales the whole offset vector, so the jitter lies on one line
			// where x moves twice as far as y.
			gift.transform.position = pos + _dropOffset + _dropOffsetRandom * Random.Range(-1f,1f);			
			gift.transform.localScale = _defaultSize*Random.Range(0.7f, 1f);			
			_gifts.Add(gift.transform);
			yield return null;
		}
	} 	
	
	private IEnumerator addGiftsGoldenCoroutine(int amount){
		GameObject gift=null;
		Vector3 pos = Character.script.body.transform.position;
		while (amount>0){
			amount--;
			gift = Pool.get(prefabGiftGolden).gameObject;
			gift.transform.position = pos + _dropOffset + _dropOffsetRandom * Random.Range(-1f,1f);
			gift.GetComponent<Rigidbody2D> ().AddTorque(Random.Range(-10f,10f));
			gift.transform.localScale = _defaultSize * Random.Range(0.7f, 1f);
			_gifts.Add(gift.transform);
			yield return null;
		}
	}	
}
