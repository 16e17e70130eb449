/*
 * Runs scene changes behind a square that sweeps across the screen. loadNewLevel tweens the square
 * in, onCovered fires events and loads the scene, and OnLevelWasLoaded fires events and tweens the
 * square back out. A scene whose name contains "level_" counts as a level, and this drives the
 * started and closed events. Only one load runs at a time: _nextLevel stays set from loadNewLevel
 * until the reveal tween completes. The object persists across loads, publishes itself in script
 * and keeps the last chosen names in PlayerPrefs.
 */
using UnityEngine;
using Holoville.HOTween;

public class ManagerTransition : MonoBehaviour
{
    public static ManagerTransition script;

    public delegate void LevelStarted();
    public event LevelStarted onLevelStarted;

    public delegate void LevelClosed();
    public event LevelClosed onLevelClosed;

    public delegate void NextLevelStartsLoading();
    public event NextLevelStartsLoading onNextLevelStartsLoading;

    public delegate void SceneLoaded();
    public event SceneLoaded onSceneLoaded;

    public float speed = 0.4f;

    /// <summary>
    /// Off, so onCovered takes the synchronous LoadLevel branch.
    /// </summary>
    private static bool USE_ASYNC = false;
    private Transform _square;
    private bool _isCovered;
    private Vector3 _positionShow;
    private Vector3 _positionHide;
    private Tweener _tween;
    private bool _isInLevel;
    private string _nextLevel;
    private string _lastLoadedLevel = string.Empty;
    private bool _isLoading;
    /// <summary>
    /// Starts true while the square is still hidden. onCovered sets it true and it only turns false
    /// once the reveal tween completes.
    /// </summary>
    private bool _isFullyCovered = true;

    public void Start()
    {
        script = this;

        DontDestroyOnLoad(gameObject);
        transform.position = Vector3.zero;

        _square = transform.Find("square");

        float extra = 0.66f;
        // Sets the square's height to 0.66 of the larger screen side in world units, so a screen
        // 20 units wide gives 13.2.
        float maxScale = Mathf.Max(Statics.script.screenW, Statics.script.screenH) * extra;
        _square.localScale = new Vector3(_square.localScale.x, maxScale, 1f);

        float dist = 0.4f;
        // Both points sit 0.4 units past opposite screen corners. cover tweens toward the
        // top-right point and reveal tweens back to the bottom-left one.
        _positionHide = new Vector3(-Statics.script.halfScreenW - dist, -Statics.script.halfScreenH - dist, _square.transform.position.z);
        _positionShow = new Vector3(Statics.script.halfScreenW + dist, Statics.script.halfScreenH + dist, _square.transform.position.z);
        _square.transform.position = _positionHide;
        _square.gameObject.SetActive(false);
    }

    public void setLastUsedChar(string level)
    {
        // Stores the name under both keys, so gotoLastLoadedLevel also returns here.
        PlayerPrefs.SetString("settings-last-char", level);
        setLastLoadedLevel(level);
    }

    public void setLastLoadedLevel(string level)
    {
        PlayerPrefs.SetString("settings-last-level", level);
    }

    public void gotoLastLoadedChar()
    {
        string lastLevel = PlayerPrefs.GetString("settings-last-char");

        // PlayerPrefs gives an empty string for a missing key, so a first run falls back to
        // level_1.
        if (lastLevel == null || lastLevel == string.Empty)
        {
            lastLevel = "level_1";
        }

        loadNewLevel(lastLevel);
    }

    public void gotoLastLoadedLevel()
    {
        string lastLevel = PlayerPrefs.GetString("settings-last-level");

        if (lastLevel == null || lastLevel == string.Empty)
        {
            lastLevel = "level_1";
        }

        loadNewLevel(lastLevel);
    }

    public void loadNewLevel(string level)
    {
        // Any request made while a transition is under way is dropped, not queued.
        if (_nextLevel != null)
        {
            return;
        }

        _isLoading = true;
        _nextLevel = level;
        cover();
    }

    public bool isLoadedLevel(string compare)
    {
        return _lastLoadedLevel == compare;
    }

    private void cover()
    {
        if (_isCovered == true)
        {
            return;
        }

        _isCovered = true;

        // Used to prevent clicking :) Anytime before any level
        FrontConfetti.script.add(-1);

        _square.gameObject.SetActive(true);

        SoundEffects.script.play(SoundEffects.script.transition, 0.6f, true);

        // Stops any reveal tween still running, so only one tween drives the square's position.
        killTweens();

        SoundEffects.script.play(SoundEffects.script.transition, -1f, true);
        _tween = HOTween.To(_square, speed, new TweenParms()
            .Delay(0f)
            .Prop("position", _positionShow)
            .Ease(EaseType.EaseInOutQuart)
            .OnComplete(onCovered));
    }

    private void onCovered()
    {
        // Moving to a non-level scene closes the open level; fireLevelClosed does nothing when no
        // level is open.
        if (_nextLevel.Contains("level_") == false)
        {
            fireLevelClosed();
        }

        if (onNextLevelStartsLoading != null)
        {
            onNextLevelStartsLoading();
        }

        // Set before the load call, so isLoadedLevel already matches the target while the scene
        // loads.
        _lastLoadedLevel = _nextLevel;
        _isFullyCovered = true;

        if (USE_ASYNC == true)
        {
            Application.LoadLevelAsync(_nextLevel);
        }
        else
        {
            Application.LoadLevel(_nextLevel);
        }
    }

    public void OnLevelWasLoaded()
    {
        // onLevelStarted fires only for level scenes, but onSceneLoaded fires for every scene, and
        // both fire before the reveal starts.
        if (Application.loadedLevelName.Contains("level_") == true)
        {
            fireLevelStarted();
        }

        if (onSceneLoaded != null)
        {
            onSceneLoaded();
        }

        reveal();
    }

    private void fireLevelStarted()
    {
        _isInLevel = true;

        if (onLevelStarted != null)
        {
            onLevelStarted();
        }
    }

    private void fireLevelClosed()
    {
        if (_isInLevel == false)
        {
            return;
        }

        _isInLevel = false;

        if (onLevelClosed != null)
        {
            onLevelClosed();
        }
    }

    public bool isLoading()
    {
        return _isLoading;
    }

    public bool isFullyCovered()
    {
        return _isFullyCovered;
    }

    private void reveal()
    {
        if (_isCovered == false)
        {
            return;
        }

        // _isLoading clears as the reveal begins, while _isFullyCovered and _nextLevel clear only
        // when it ends.
        _isLoading = false;
        _isCovered = false;

        FrontConfetti.script.remove();

        SoundEffects.script.play(SoundEffects.script.transitionReversed, 0.6f, true);

        killTweens();
        _tween = HOTween.To(_square, speed, new TweenParms()
            .Delay(0f)
            .Prop("position", _positionHide)
            .Ease(EaseType.EaseInOutQuart)
            .OnComplete(onRevealed));
    }

    private void onRevealed()
    {
        _isFullyCovered = false;
        _square.gameObject.SetActive(false);

        // Clearing this reopens loadNewLevel to new requests.
        _nextLevel = null;
    }

    private void killTweens()
    {
        if (_tween != null)
        {
            _tween.Kill();
            _tween = null;
        }
    }
}
