/*
 * Slides a colored square diagonally across the screen as an end-of-level panel. add moves it from
 * below-left of the screen to above-right. A level start moves it back smoothly, and a level close
 * moves it back at once. Start sizes and places it from Statics screen values and subscribes to
 * ManagerTransition events, so both singletons must exist first.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class GameEnd : MonoBehaviour{

    private Transform _square;
    
    private Tweener _tween1;
    private Vector3 _positionShow;
    private Vector3 _positionHide;
    
    public Color colorLose;
    public Color colorWin;
    
    /// <summary>
    /// Guards add and remove so repeated calls don't restart the tweens.
    /// </summary>
    private bool _visible;
    
    public static GameEnd script = null;
    
    public void Start()
    {
        script = this;
        DontDestroyOnLoad(this);
        transform.position = Vector3.zero;
        
        _square = transform.Find("square-red");
        
        // The height is 0.66 of the larger screen side, e.g. a 10 by 6 screen gives 6.6.
        float max = Mathf.Max(Statics.script.screenW, Statics.script.screenH) * 0.66f;
        
        _square.localScale = new Vector3(_square.localScale.x, max, 1.0f);
        
        float addition = 0.4f;
        
        // The hidden and shown positions sit 0.4 past opposite screen corners and keep the current
        // z. With half sizes 5 and 3, they are (-5.4, -3.4) and (5.4, 3.4).
        _positionHide = new Vector3(-Statics.script.halfScreenW - addition, -Statics.script.halfScreenH - addition, _square.transform.position.z);
        _positionShow = new Vector3(Statics.script.halfScreenW + addition, Statics.script.halfScreenH + addition, _square.transform.position.z);

        _square.transform.position = _positionHide;
        
        ManagerTransition.script.onLevelStarted += onLevelStarted;
        ManagerTransition.script.onLevelClosed += onLevelClosed;

        gameObject.SetActive(false);
    }
    
    private void onLevelStarted() {
        remove(true);
    }

    private void onLevelClosed()
    {
        remove(false);
    }
    
    public void changeColor( Color color ) {
        _square.GetComponent<Renderer>().material.color = color;
    }

    public Vector3 getBgScale() {
        return _square.localScale;
    }
    
    public void add() {
        if(_visible) {
            return;
        }

        _visible = true;
        
        killTweens();

        _tween1 = HOTween.To (_square, 0.7f, new TweenParms()
                                                .Delay(0f)
                                                .Prop("position", _positionShow)
                                                .Ease(EaseType.EaseInOutQuart)
                                                .OnComplete(onEndAnimationComplete));


        gameObject.SetActive(true);
    }

    private void onEndAnimationComplete() {
        // Recording stops once the square has reached its shown position.
        EveryplaySetup.script.stopRecording();
    }
    
    private void killTweens() {
        if(_tween1 != null) {
            _tween1.Kill();
            _tween1 = null;
        }
    }

    private void remove(bool smooth = true)
    {
        if(!_visible) {
            return;
        }

        _visible = false;

        killTweens();
        
        if(smooth) {
            _tween1 = HOTween.To (_square, 0.7f, new TweenParms()
                                                    .Delay(0f)
                                                    .Prop("position", _positionHide)
                                                    .Ease(EaseType.EaseInOutQuart)
                                                    .OnComplete(animateOutDone));
        }
        else {
            // Instant removal places the square at the hidden position and deactivates the object
            // right away, with no tween.
            _square.position = _positionHide;
            animateOutDone();
        }
    }

    private void animateOutDone() {
        gameObject.SetActive(false);
    }
}
