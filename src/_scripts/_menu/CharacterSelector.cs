/*
 * Runs a swipeable character carousel. Awake restores the last-played character from PlayerPrefs
 * and shows it, and Start hooks the close button so that it loads the current character's level.
 * Each frame, Update drags the character horizontally with the touch controller. On release it
 * switches characters or snaps back, and a tap on this object's collider advances. Every switch
 * goes through reloadChar, which slides the old and new characters across by a screen width and
 * raises onNewCharacter.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSelector : MonoBehaviour {

    public delegate void NewCharacter();

    public event NewCharacter onNewCharacter;

    /// <summary>
    /// Horizontal drag distance that must be exceeded to change character, in either direction.
    /// </summary>
    private const float _changeCharDist = 2f;

    public GameObject prefabTouchController;
    public List<GameObject> characters = new List<GameObject>();

    private WalkinCharacter _currentChar;
    /// <summary>
    /// Previous character, kept so the next switch can slide it out and disable its costume
    /// appliers.
    /// </summary>
    private WalkinCharacter _oldChar;
    private TouchSwipeController _touchComponent;
    private AccessoryManager _accManager;
    private int _currentCharId;
    private int _numOfChars;
    private bool _wasDragging;
    /// <summary>
    /// Only x is set, to the screen width, so incoming and outgoing characters are placed one
    /// screen to the side.
    /// </summary>
    private Vector3 _offset;

    public static CharacterSelector script = null;

    public void Awake() {
        script = this;
        _touchComponent = prefabTouchController.GetComponent<TouchSwipeController>();
        _accManager = AccessoryManager.script;

        _numOfChars = characters.Count;
        // Falls back to index 0 when no character's levelToLoad matches the saved value.
        _currentCharId = getLastPlayedId();
        _offset.x = Statics.script.screenW;

        // With no direction, the first character is only activated and no tweens run.
        reloadChar();
    }

    public void Start() {
        MainUI.script.setMode(Settings.SHOW_MERCHANDISE_BTN ? MainUI.script.modeCloseWithMechandise : MainUI.script.modeClose);
        MainUI.script.effectBtnClose.onUseTap += onCloseTap;
    }

    public void OnDestroy() {
        MainUI.script.effectBtnClose.onUseTap -= onCloseTap;
        _accManager.saveItems();
    }

    private void onCloseTap() {
        ManagerTransition.script.loadNewLevel(getCurrentCharLevel());
    }

    public void Update() {

        // Tweens are killed and the animation paused so that they do not fight the finger while
        // the character follows the drag.
        if (_touchComponent.isDragging()) {
            if (_touchComponent.dir == "x") {
                _wasDragging = true;
                _currentChar.killTweens();
                _currentChar.charAnimation.pause();
                _currentChar.transform.localPosition -= _touchComponent.deltaPos;
            }
        } else {

            if (_wasDragging) {
                _wasDragging = false;
                // For example, a drag of -3 goes to the next character, +3 to the previous one,
                // and 1.5 tweens back to positionStart.
                if (_touchComponent.dragDist.x < -_changeCharDist) {
                    gotoNextChar();
                } else if (_touchComponent.dragDist.x > _changeCharDist) {
                    gotoPreviousChar();
                } else {
                    _currentChar.tweenTo(_currentChar.positionStart);
                    _currentChar.charAnimation.resume();
                }
            }

            // check tap
            if (Input.GetMouseButtonUp(0) && _touchComponent.dir == string.Empty) {
                Vector2 tap = Statics.script.cameraUI.ScreenToWorldPoint(Input.mousePosition);
                if (GetComponent<Collider2D>().OverlapPoint(tap)) {
                    gotoNextChar();
                }
            }
        }
    }

    private int getLastPlayedId() {
        int count = characters.Count;
        string lastChar = PlayerPrefs.GetString("settings-last-char");
        for (int i = 0; i < count; i++) {
            if (characters[i].GetComponent<WalkinCharacter>().levelToLoad == lastChar) {
                return i;
            }
        }
        return 0;
    }

    public string getCurrentCharLevel() {
        return _currentChar.GetComponent<WalkinCharacter>().levelToLoad;
    }

    private void gotoNextChar() {
        SoundEffects.script.play(SoundEffects.script.transition, 0.3f, true);
        _currentCharId++;
        // Wraps around: with three characters, id 2 becomes 0.
        if (_currentCharId > _numOfChars - 1) {
            _currentCharId = 0;
        }
        reloadChar("r");
    }

    private void gotoPreviousChar() {
        SoundEffects.script.play(SoundEffects.script.transitionReversed, 0.3f, true);
        _currentCharId--;
        // Wraps backwards: id 0 becomes the last index.
        if (_currentCharId < 0) {
            _currentCharId = _numOfChars - 1;
        }
        reloadChar("l");
    }

    private void reloadChar(string dir = "") {
        // _oldChar is null only on the first call from Awake.
        if (_oldChar != null) {
            _oldChar.disableCostumeAppliers();
        }

        // Both run before _currentChar is reassigned, so listeners see the new _currentCharId but
        // the previous _currentChar.
        updateAccManager();
        if (onNewCharacter != null) {
            onNewCharacter();
        }

        _currentChar = characters[_currentCharId].GetComponent<WalkinCharacter>();
        _currentChar.gameObject.SetActive(true);
        _currentChar.enableCostumeAppliers();

        // The old character tweens one screen to the left while the new one starts one screen to
        // the right and tweens to its start position.
        if (dir == "l") {
            _oldChar.tweenTo(_oldChar.positionStart - _offset, true);
            _currentChar.killTweens();
            _currentChar.transform.position = _currentChar.positionStart + _offset;
            _currentChar.tweenTo(_currentChar.positionStart);
        } else if (dir == "r") {
            _oldChar.tweenTo(_oldChar.positionStart + _offset, true);
            _currentChar.killTweens();
            _currentChar.transform.position = _currentChar.positionStart - _offset;
            _currentChar.tweenTo(_currentChar.positionStart);
        } else {
            // ONLY CALLED WHEN CHARACTERS START
        }

        // Remembering this character lets the next switch move it out.
        ManagerTransition.script.setLastUsedChar(_currentChar.levelToLoad);
        _oldChar = _currentChar;
    }

    private void updateAccManager() {
        // Only ids 0 and 1 are mapped, so other ids leave the accessory manager's character
        // unchanged.
        switch (_currentCharId) {
            case 0:
                _accManager.setChar(Chars.DADDY);
                break;
            case 1:
                _accManager.setChar(Chars.HORSE);
                break;
        }
    }
}
