/*
 * Runs the icon bar at the bottom of the screen. It finds the buttons under a right and a left
 * container, defines named button sets (modes), and each frame turns a mouse press into either a
 * button tap or a game tap. setMode shows the buttons of one set, lays them out from the screen
 * edges inward, and hides the rest. The button handlers log an analytics event, then load a scene
 * through ManagerTransition, open a score menu entry, play a replay or raise onRequestRestart. The
 * object stays inactive until the first setMode call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainUI : MonoBehaviour {

	/// <summary>
	/// checkButtons resets this every frame and sets it when a press hits a button, so that press
	/// is not also treated as a game tap.
	/// </summary>
	public bool clickUsed = false;

	public static MainUI script = null;
	
	/// <summary>
	/// World position of the gift icon, taken once in Start after the containers have been placed.
	/// </summary>
	[HideInInspector]
	public Vector3 giftPosition = Vector3.zero;
	
	// variables
	private string _currMode = string.Empty;
	/// <summary>
	/// These are the buttons setMode lays out. The highscore and achievements entries are left out
	/// because they sit inside the score collapse menu.
	/// </summary>
	private List<UIButtonEffect> _allButtons = new List<UIButtonEffect>();
	private GameObject _btnRestart;
	private GameObject _btnWalkIn;
	private GameObject _btnScore;
	private GameObject _btnPlus;
	private GameObject _btnClose;
	private GameObject _btnGifts;
	private GameObject _btnMech;
	private GameObject _btnReplay;
	private GameObject _btnHighscore;
	private GameObject _btnAchievements;

	private Camera _cameraUI;
	private Transform _containerRight;
	private Transform _containerLeft;

	private float _lastTimeRestart = 0f;

	// button effects 
	[HideInInspector]
	public UIButtonEffect effectBtnRestart;
	[HideInInspector]
	public UIButtonEffect effectBtnWalkIn;
	[HideInInspector]
	public UIButtonEffect effectBtnScore;
	[HideInInspector]
	public UIButtonEffect effectBtnPlus;
	[HideInInspector]
	public UIButtonEffect effectBtnClose;
	[HideInInspector]
	public UIButtonEffect effectBtnGifts;
	[HideInInspector]
	public UIButtonEffect effectBtnMech;
	[HideInInspector]
	public UIButtonEffect effectBtnReplay;
	private UIButtonEffect _effectBtnHighscore;
	private UIButtonEffect _effectBtnAchievements;

	// modes
	private List<UIButtonEffect> _checkButtons;
	[HideInInspector]
	public List<UIButtonEffect> modeInGame;
	[HideInInspector]
	public List<UIButtonEffect> modeInGameEnd;
	[HideInInspector]
	public List<UIButtonEffect> modeFull;
	[HideInInspector]
	public List<UIButtonEffect> modeUnwrap;
	[HideInInspector]
	public List<UIButtonEffect> modeClose;
	[HideInInspector]
	public List<UIButtonEffect> modeCloseWithMechandise;

	// delegates
	public delegate void GameTap ();
	public event GameTap onGameTap;
	
	public delegate void RequestRestart ();
	public event RequestRestart onRequestRestart;

	public delegate void ModeChange ();
	public event ModeChange onModeChange;

	private CollapseMenu _collapseBtnScore;
	
	[HideInInspector]
	public RotateButton buttonRotateRestart;
	
	public void Start () {
		script = this;
		DontDestroyOnLoad (this);
		_cameraUI = Statics.script.cameraUI;
		_containerRight = transform.Find ("container-right");
		_containerLeft = transform.Find ("container-left");
		_btnRestart = _containerRight.Find("icon-restart").gameObject;
		_btnWalkIn = _containerRight.Find("icon-walk-in").gameObject;
		_btnScore = _containerRight.Find("icon-score").gameObject;
		_btnPlus = _containerRight.Find("icon-plus").gameObject;
		_btnClose = _containerRight.Find("icon-close").gameObject;
		_btnGifts = _containerLeft.Find("icon-gift").gameObject;
		_btnMech = _containerLeft.Find("icon-merchandise").gameObject;
		_btnReplay = _containerRight.Find("icon-replay").gameObject;

		// setMode skips a gifts button whose object is inactive, so with this setting it never
		// shows.
		if(Settings.ALL_COSTUMES_AVAILABLE){
			_btnGifts.SetActive(false);
		}

		_collapseBtnScore = _btnScore.GetComponent<CollapseMenu>();
		_btnHighscore = _collapseBtnScore.container.Find("icon-highscore").gameObject;
		_btnAchievements = _collapseBtnScore.container.Find("icon-achievements").gameObject;
		
		_effectBtnAchievements = _btnAchievements.GetComponent<UIButtonEffect>();
		_effectBtnHighscore = _btnHighscore.GetComponent<UIButtonEffect>();
		
		effectBtnRestart = _btnRestart.GetComponent<UIButtonEffect>();
		effectBtnWalkIn = _btnWalkIn.GetComponent<UIButtonEffect>();
		effectBtnScore = _btnScore.GetComponent<UIButtonEffect>();
		effectBtnPlus = _btnPlus.GetComponent<UIButtonEffect>();
		effectBtnClose = _btnClose.GetComponent<UIButtonEffect>();
		effectBtnGifts = _btnGifts.GetComponent<UIButtonEffect>();
		effectBtnMech = _btnMech.GetComponent<UIButtonEffect>();
		effectBtnReplay = _btnReplay.GetComponent<UIButtonEffect>();
		
		_allButtons = new List<UIButtonEffect> { effectBtnGifts, effectBtnRestart, effectBtnWalkIn, effectBtnScore, effectBtnPlus, effectBtnClose, effectBtnMech, effectBtnReplay };
		
		_checkButtons = new List<UIButtonEffect> {
			effectBtnGifts, effectBtnRestart, effectBtnWalkIn, effectBtnScore, effectBtnPlus, effectBtnClose, effectBtnMech, effectBtnReplay, _effectBtnAchievements, _effectBtnHighscore  
		};
		
		modeFull = new List<UIButtonEffect> {
			 effectBtnGifts, effectBtnRestart, effectBtnWalkIn, effectBtnScore, effectBtnPlus
		};
		modeInGame = new List<UIButtonEffect> {
			effectBtnGifts, effectBtnRestart
		};
		modeInGameEnd = new List<UIButtonEffect> {
			effectBtnGifts, effectBtnRestart, effectBtnReplay
		};
		modeUnwrap = new List<UIButtonEffect> {
			effectBtnGifts, effectBtnWalkIn
		};
		modeClose = new List<UIButtonEffect> {
			effectBtnGifts, effectBtnClose
		};
		modeCloseWithMechandise = new List<UIButtonEffect> {
			effectBtnGifts, effectBtnClose, effectBtnMech
		};
		
		buttonRotateRestart = _btnRestart.GetComponent<RotateButton>();
		
		// Places each container 0.68 units in from its bottom corner of the screen.
		_containerRight.position = new Vector3 (Statics.script.halfScreenSize.x - 0.68f, -Statics.script.halfScreenSize.y+0.68f, 0f);
		_containerLeft.position = new Vector3 (-Statics.script.halfScreenSize.x+0.68f, -Statics.script.halfScreenSize.y+0.68f, 0f);
		giftPosition = _btnGifts.transform.position;
		for (int i=0, l=_allButtons.Count; i<l; i++) {
			// Hides every button at once, with no delay.
			_allButtons[i].hide (0f, 0f);
		}
		gameObject.SetActive (false);
		effectBtnScore.onButtonClick += score;
		effectBtnRestart.onButtonClick += restart;
		effectBtnWalkIn.onButtonClick += walkIn;
		effectBtnPlus.onButtonClick += settings;
		effectBtnGifts.onButtonClick += gifts;
		effectBtnMech.onButtonClick += mechandise;
		effectBtnReplay.onButtonClick += onReplay;
		
		// The two score menu entries react to onUseTap rather than to onButtonClick.
		_effectBtnAchievements.onUseTap += achievements;
		_effectBtnHighscore.onUseTap += highscore;

		ManagerTransition.script.onNextLevelStartsLoading += onLevelChange;
		EveryplaySetup.script.onReady += onEveryplayReady;
		EveryplaySetup.script.onDeActivated += onEveryplayDeactivated;
	}

	private void onEveryplayReady () {
		// Unsubscribes itself, so it runs only once.
		EveryplaySetup.script.onReady -= onEveryplayReady;
		if (!EveryplaySetup.script.isActive()) {
			removeReplayButton();
		}
	}
	
	private void onEveryplayDeactivated() {
		EveryplaySetup.script.onDeActivated -= onEveryplayDeactivated;
		removeReplayButton();
	}

	/// <summary>
	/// Taking the button out of these lists stops setMode from showing it and stops checkButtons
	/// from hitting it.
	/// </summary>
	private void removeReplayButton () {
		effectBtnReplay.hide (0f, 0.5f);
		modeInGameEnd.Remove(effectBtnReplay);
		_allButtons.Remove(effectBtnReplay);	
		_checkButtons.Remove(effectBtnReplay);	
	}
	
	private void onLevelChange () {
		_collapseBtnScore.close ();
	}
	
	public void Update () {
		checkButtons ();
	}
	
	public void setMode (List<UIButtonEffect> active) {
		int l = active.Count;
		string newMode = string.Empty;
		for (int j=0; j<l; j++) {
			newMode += active[j].gameObject.name;
		}
		// For example, calling setMode(modeInGame) twice in a row does nothing the second time.
		if (newMode == _currMode) return;
		
		gameObject.SetActive (true);
		
		l = _allButtons.Count;
		UIButtonEffect but = null;
		// Next free x for each container, keyed by container name. The right side starts at -0.9
		// and steps left by 2.2; the left side starts at 0.55 and steps right by 2.2.
		Hashtable xPositions = new Hashtable();
		xPositions[_containerRight.name] = -0.68f-0.22f;
		xPositions[_containerLeft.name] = 0.55f;
		
		// For modeFull, the right side gets restart at -0.9, walk-in at -3.1, score at -5.3 and
		// plus at -7.5, and gifts goes to 0.55 on the left.
		for (int i=0; i<l; i++) {
			but = _allButtons[i];
			// An inactive button is skipped and takes no slot.
			if (!but.gameObject.activeSelf) continue;
			if (active.Contains(but)) {
				float xPos = (float) xPositions[but.transform.parent.name];
				but.show (0.8f, xPos);
				if (but.transform.parent == _containerRight) {
					xPos -= 2.2f;
				} else {
					xPos += 2.2f;
				}
				xPositions[but.transform.parent.name] = xPos;
			} else {
				but.hide (0f, 0.5f);
			}
		}
		_currMode = newMode;
		if (onModeChange != null) {
			onModeChange ();
		}
	}
	
	public string getMode () {
		return _currMode;
	}
	
	public bool isGiftIconVisible () {
		return effectBtnGifts.isVisible ();
	}
	
	public GameObject getGiftIcon () {
		return _btnGifts;
	}
	
	public bool isWalkinVisible () {
		return effectBtnWalkIn.isVisible ();
	}
	
	public GameObject getWalkinIcon () {
		return _btnWalkIn;
	}
	
	private void checkButtons () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// The Escape key quits the application from any mode.
			Application.Quit ();
		}
		clickUsed = false;
		if (Input.GetMouseButtonDown (0)) {
			// The press position in the UI camera's world space, checked against each button's 2D
			// collider.
			Vector2 mp = _cameraUI.ScreenToWorldPoint (Input.mousePosition);
			UIButtonEffect btn = null;
			for (int i=_checkButtons.Count, j=0; j<i; j++) {
				btn = _checkButtons[j];
				// Only the first visible button that is hit gets the tap.
				if (btn.isVisible () && btn.GetComponent<Collider2D>().OverlapPoint(mp)) {
					clickUsed = true;
					SoundEffects.script.play (SoundEffects.script.click);
					btn.fireUseTap ();
					break;
				}
			}
		}
		if (!clickUsed) {
			bool tap = Input.GetKeyDown (KeyCode.Space) || Input.GetMouseButtonDown (0);
			// A space or a press that hit no button counts as a game tap once the time since level
			// load is above zero. It also closes the score menu.
			if (tap && Time.timeSinceLevelLoad > 0f && onGameTap != null) {
				_collapseBtnScore.close ();
				onGameTap ();
			}
		}
	}
	
	private void score () {
		_collapseBtnScore.toogle ();
	}
	
	private void highscore () {
		Analytics.script.trackEvent(StringUtils.replaceUnderscoreWithDashes(Application.loadedLevelName) + ":view-highscore");
		_collapseBtnScore.close ();
		ProgressionManager.getInstance().openScoreboard();
	}
	
	private void achievements () {
		Analytics.script.trackEvent(StringUtils.replaceUnderscoreWithDashes(Application.loadedLevelName) + ":view-achievements");
		_collapseBtnScore.close ();
		ProgressionManager.getInstance().openAchievements();
	}
	
	private void gifts () {
		// if we don't have iap or banners and everything has been looted, don't do anything
		if (!Settings.USE_BANNER && !Settings.USE_IAP && GiftManager.getInstance().getStatus() == GiftManager.EVERYTHING_UNWRAPPED) {
			SoundEffects.script.play(SoundEffects.script.clickNo);
			return;
		} 
		// Refuses with the "no" click when the gift scene is already loaded.
		if (ManagerTransition.script.isLoadedLevel("gift_unwrapping")) {
			SoundEffects.script.play(SoundEffects.script.clickNo);
			return;
		}
			
		Analytics.script.trackEvent(StringUtils.replaceUnderscoreWithDashes(Application.loadedLevelName) + ":gifts");
		ManagerTransition.script.loadNewLevel ("gift_unwrapping");
	}
	
	private void mechandise () {
		Analytics.script.trackEvent(StringUtils.replaceUnderscoreWithDashes(Application.loadedLevelName) + ":mechandise");
		Application.OpenURL ("http://shop.example");
	}
	
	private void onReplay () {
		EveryplaySetup.script.stopRecording();
		Analytics.script.trackEvent(StringUtils.replaceUnderscoreWithDashes(Application.loadedLevelName) + ":brag:everyplay-main-ui");
		Everyplay.PlayLastRecording();
	}
	
	private void walkIn () {
		// Refuses with the "no" click when the closet scene is already loaded.
		if (ManagerTransition.script.isLoadedLevel("walk_in_closet")) {
			SoundEffects.script.play(SoundEffects.script.clickNo);
			return;
		}
		Analytics.script.trackEvent(StringUtils.replaceUnderscoreWithDashes(Application.loadedLevelName) + ":walk-in-closet");
		ManagerTransition.script.loadNewLevel ("walk_in_closet");
	}
	
	private void settings () {
		Analytics.script.trackEvent(StringUtils.replaceUnderscoreWithDashes(Application.loadedLevelName) + ":plus-menu");
		ManagerTransition.script.loadNewLevel ("settings");
	}
	
	private void restart () {
		float time = Time.time;
		float diff = time - _lastTimeRestart;
		
		// Presses less than 0.5 s apart are refused. For example, presses at 10.0 and 10.3 give a
		// diff of 0.3, so the second plays clickNo. Because _lastTimeRestart starts at 0, a press
		// in the first 0.5 s of play is refused too.
		if (diff < 0.5f) {
			SoundEffects.script.play(SoundEffects.script.clickNo);
			return;
		}
		// Only accepted presses move the reference time, so a refused press does not extend the
		// wait.
		_lastTimeRestart = time;
		buttonRotateRestart.rotate(0f);
		if (onRequestRestart != null) {
			onRequestRestart ();
		}
	}
}
