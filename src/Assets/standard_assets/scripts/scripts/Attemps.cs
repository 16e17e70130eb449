/*
 * Shows an attempt banner when a level starts. It increments the saved attempt counter, writes it
 * into a text, and slides two texts in from opposite sides. The banner slides out on the level's
 * first step, or vanishes at once when the level closes. Start hooks it to ManagerTransition and
 * GameStates events and keeps it across scene loads as a static singleton.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class Attemps : MonoBehaviour{
    private bool _removed;
    
    private Transform _textTitle;
    private Transform _textAttempt;
    
    /// <summary>
    /// Set when the slide-in finishes. remove checks it so the slide-out never starts in the middle
    /// of the slide-in.
    /// </summary>
    private bool _animationInDone;
    private Tweener _tween1;
    private Tweener _tween2;
    public static Attemps script = null;
    
    public void Start()
    {
        script = this;
        DontDestroyOnLoad(this);
        
        gameObject.SetActive(false);
        
        _textTitle   = transform.Find("text-title");
        _textAttempt = transform.Find("text-attempt");
        
        // ManagerTransition.script must already exist when this Start runs, since its events are
        // subscribed here.
        ManagerTransition.script.onLevelStarted += add;
        ManagerTransition.script.onLevelClosed += onLevelClosed;

        GameStates.onLevelFirstStep += onFirstStep;
    }

    private void onFirstStep() {
        remove(true);
    }
    
    private void add()
    {
        _removed = false;
        _animationInDone = false;
        // Kills tweens left from a previous level before new ones are stored in the same fields.
        killTweens();
        
        // The count persists through SaveDataManager, so it keeps growing across sessions. For
        // example, a stored 4 is saved back as 5, and 5 is formatted into the text.
        int attemptsDone = SaveDataManager.getInstance().getInt("attempt");
        attemptsDone++;
        SaveDataManager.getInstance().setInt("attempt", attemptsDone);
        
        _textAttempt.GetComponent<TextMesh>().text = "AND HIS " + StringUtils.formatInt(attemptsDone) + StringUtils.getOrdinal(attemptsDone).ToUpper() + " FALL";
        
        animateIn();
        
        gameObject.SetActive(true);
    }

    private void onLevelClosed() {
        remove(false);
    }

    private void killTweens() {
        if(_tween1 != null) {
            _tween1.Kill();
            _tween1 = null;
        }
        if(_tween2 != null) {
            _tween2.Kill();
            _tween2 = null;
        }
    }

    private void remove(bool smooth = true)
    {
        // Only the first call after add has an effect. A smooth remove before the slide-in ends
        // only sets _removed, and onAnimateInDone then starts the slide-out.
        if(!_removed)
        {
            if(smooth) {
                if(_animationInDone) {
                    startAnimateOut();
                }
            }
            else {
                animationOutDone();
            }
            
            _removed = true;
        }
    }
    
    private void animateIn()
    {
        // animations distance
        float dis = 20;
       
        // time
        float t = 1.0f;
        
        // The title starts 20 units left and moves right by 20 over 1 s. The attempt text mirrors
        // it from the right, 0.1 s later.
        _textTitle.localPosition = new Vector3(-dis, _textTitle.localPosition.y, 0);
        
        _tween1 = HOTween.To(_textTitle.transform, t, new TweenParms()
                                    .Prop("localPosition", _textTitle.localPosition + new Vector3(dis, 0, 0))
                                    .Delay(0)
                                    .Ease(EaseType.EaseInOutExpo));
        
        _textAttempt.localPosition = new Vector3(dis, _textAttempt.localPosition.y, 0);
        _tween2 = HOTween.To(_textAttempt.transform, t, new TweenParms()
                                        .Prop("localPosition", _textAttempt.localPosition + new Vector3(-dis, 0, 0))
                                        .Delay(0.1f)
                                        .Ease(EaseType.EaseInOutExpo)
                                        .OnComplete(onAnimateInDone));
    }

    private void onAnimateInDone() {
        _animationInDone = true;
        // Handles a smooth remove that arrived while the slide-in was still running.
        if(_removed) {
            startAnimateOut();
        }
    }
    
    /// <summary>
    /// Both texts keep moving in their slide-in direction for another 20 units, so each leaves on
    /// the side opposite its entry. Only the attempt tween's completion hides the object.
    /// </summary>
    private void startAnimateOut() {
        // animations distance
        float dis = 20;
        
        // time
        float t = 1.0f;
        
        _tween1 = HOTween.To(_textTitle.transform, t, new TweenParms()
                                    .Prop("localPosition", _textTitle.localPosition + new Vector3(dis, 0, 0))
                                    .Delay(0)
                                    .Ease(EaseType.EaseInOutExpo));
        
        
        _tween2 = HOTween.To(_textAttempt.transform, t, new TweenParms()
                                        .Prop("localPosition", _textAttempt.localPosition + new Vector3(-dis, 0, 0))
                                        .Delay(0.1f)
                                        .Ease(EaseType.EaseInOutExpo)
                                        .OnComplete(animationOutDone));
    }

    private void animationOutDone() {
        gameObject.SetActive(false);
    }
    
}
