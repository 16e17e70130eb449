/*
 * Pooled golden-gift reveal. On enable it shows the title and rarity text after 0.2 s and, every
 * interval, adds an expanding, rotating pattern driven by a HOTween on its ratio. _items and
 * _tweens are parallel lists kept in step by index. remove shrinks the patterns, hides the texts
 * and repools after a delay, and putBackInPool releases the patterns, tweens and invokes.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class GiftGoldEffect : PoolItem
{
	//values set by the user and changed before the object is put in despawn
	[HideInInspector]public string title;
	[HideInInspector]public string rarity;
	//configuration
	public float interval=0.3f;
	public float speed=5f;
	public Vector3 endScale=new Vector3(10,10,1);
	public float rotation=100;
	public GameObject prefabPattern1;	
	public Color color1;
	public Color color2;
	
	//required
	private Vector3 _startScale = new Vector3 (0.001f, 0.001f, 1);
	private List<GoldPattern> _items = new List<GoldPattern>();
	private List<Tweener > _tweens = new List<Tweener >();
	private Transform _cachedTransform;
	private TextMesh _textTitle;
	private TextMesh _textRarity;
	private int _patternId;
	private Quaternion _endRotation;
	private Quaternion _startRotation;
	private PositionTween _textTitleEffect;
	private PositionTween _textRarityEffect;

	public void Awake(){
		_startRotation = Quaternion.Euler(Vector3.zero);
		_cachedTransform = transform;
		_cachedTransform.position = Vector3.zero;
		_textTitle = _cachedTransform.Find ("text-title").gameObject.GetComponent<TextMesh> ();
		_textRarity = _cachedTransform.Find ("text-rarity").gameObject.GetComponent<TextMesh> ();
		_textTitleEffect = _textTitle.gameObject.GetComponent<PositionTween> ();
		_textRarityEffect = _textRarity.gameObject.GetComponent<PositionTween> ();
	}

	public override void OnEnable(){
		base.OnEnable ();	
		// All patterns of one showing turn the same random way by 50% to 100% of rotation, e.g. 50
		// to 100 degrees at the default.
		float rot = Random.Range (rotation * 0.5f, rotation) * (Random.value < 0.5f ? -1 : 1);
		_endRotation = Quaternion.Euler (new Vector3 (0, 0, rot));
		
		_textTitle.text = string.Empty;	
		_textRarity.text = string.Empty;
		Invoke ("showText",0.2f);
		
		//animation of patterns
		_patternId = 0;		
		InvokeRepeating ("addPattern", interval, interval);
	}
	
	private void showText(){
		_textRarity.text = rarity.ToUpper ();	
		_textTitle.text = title.ToUpper ();
		// Hiding instantly before showing restarts both text tweens from their hidden state.
		_textTitleEffect.hide (0, 0);
		_textRarityEffect.hide (0, 0);
		_textTitleEffect.show (0, 0.5f);
		_textRarityEffect.show (0.1f, 0.5f);
	}

	public void remove(){
		CancelInvoke ("addPattern");		
		
		int length =_items.Count;
		GoldPattern item=null;
		Tweener tween=null;
		
		// Shrink time is a quarter of the grow time, e.g. 1.25 s at the default speed of 5.
		float timeChange = speed * 0.25f;
		
		for (int i=0; i<length; i++){
			item = _items[i];
			tween = _tweens[i];
			tween.Kill();
			// The grow tween is killed first so it stops driving ratio alongside the shrink tween.
			tween = HOTween.To (item, timeChange, new TweenParms().Prop("ratio", 0f).Delay(0).Ease(EaseType.EaseInOutSine));
			_tweens[i]=tween;
		}

		_textRarityEffect.hide (0, timeChange);
		_textTitleEffect.hide (0.1f, timeChange);

		// Waiting double the shrink time lets the title hide, which starts 0.1 s later, finish as
		// well.
		Invoke ("putBackInPool", timeChange * 2);

	}
	
	public override void putBackInPool(){
		int length = _items.Count;		
		GoldPattern item =null;
		Tweener tween=null;
		for (int i = 0; i < length; i++) {
			item = _items[i];
			tween = _tweens[i];
			item.putBackInPool();
			tween.Kill();
			tween = null;
		}
		_items.Clear ();
		_tweens.Clear ();
		
		CancelInvoke ("addPattern");
		CancelInvoke ("showText");
		base.putBackInPool ();
	}

	private void addPattern(){	
		// Colors alternate by pattern count: even ids get color1 and odd ids get color2.
		Color color = _patternId % 2 == 0 ? color1 : color2;
		GameObject pattern = Pool.get (prefabPattern1).gameObject;
		pattern.transform.parent = _cachedTransform;
		pattern.transform.localPosition = Vector3.zero;
		GoldPattern patternScript = pattern.GetComponent<GoldPattern> ();
		patternScript.startScale = _startScale;
		patternScript.endScale = endScale;
		patternScript.startRotation = _startRotation;
		patternScript.endRotation = _endRotation;
		patternScript.color = color;
		patternScript.ratio = 0;
		Tweener tween = HOTween.To (patternScript, speed, new TweenParms().Prop("ratio", 1f).Delay(0).Ease(EaseType.EaseOutSine).OnComplete(patternDone));
		
		if (Random.value<0.2f){
			GlamourManager.script.addGlamour(Vector3.zero, 4, 4, GlamourManager.script.prefabGlamourGoldText);
		}
		
		_items.Add (patternScript);
		_tweens.Add (tween);
		_patternId++;	
		zSort ();
	}
	
	/// <summary>
	/// Grow tweens start in order with equal length, so the one finishing is the oldest, at index
	/// 0.
	/// </summary>
	private void patternDone(){
		GoldPattern item = _items[0];
		_items.RemoveAt(0);
		_tweens.RemoveAt (0);
		item.GetComponent<PoolItem> ().putBackInPool ();
		zSort ();
	}

	private void zSort(){
		int length =_items.Count;
		GoldPattern item=null;
		for (int i=0; i<length; i++){
			item = _items[i];
			// Newer patterns get a higher sorting order, counting up from 10, and draw on top.
			item.GetComponent<Renderer>().sortingOrder = 10 + i;
		}
	}
}
