/*
 * Opens and closes a menu by tweening its "container" child between a near-zero scale and full
 * scale over 0.4 s. It rotates the container to 22 degrees on open and 42 degrees on close. The
 * container is active while open or closing, and is deactivated when the close tween completes.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CollapseMenu : MonoBehaviour{

    private static Vector3 _hideScale = new Vector3(0.001f, 0.001f, 1f);
    
    [HideInInspector]
    public Transform container;
    private bool _isOpen;
    
    private Tweener _tweener;

    public void Start()
    {
        container = transform.Find("container");
        container.localScale = _hideScale;
        container.gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks open or close from _isOpen. Both also ignore calls that would not change the state.
    /// </summary>
    public void toogle() {
        if(!_isOpen) {
            open();
        }
        else {
            close();
        }
    }

    public void open() {
        
        if(_isOpen) {
            return;
        }

        _isOpen = true;

        container.gameObject.SetActive(true);
        
        // Killing the running tween first stops an unfinished close from completing later and
        // deactivating the reopened container.
        stopTweener();

        _tweener = HOTween.To(container, 0.4f, new TweenParms()
                                                                .Prop("localScale", Vector3.one)
                                                                .Prop("rotation", Quaternion.Euler(new Vector3(0.0f, 0.0f, 22.0f)))
                                                                .Ease(EaseType.EaseInOutExpo));
    }
    
    public void close() {
        if(!_isOpen) {
            return;
        }

        _isOpen = false;

        stopTweener();

        _tweener = HOTween.To(container, 0.4f, new TweenParms()
                                                                .Prop("localScale", _hideScale)
                                                                .Prop("rotation", Quaternion.Euler(new Vector3(0.0f, 0.0f, 42.0f)))
                                                                .Ease(EaseType.EaseInOutExpo)
                                                                .OnComplete(onCloseComplete)
                                                                );
    }
    
    private void onCloseComplete() {
        container.gameObject.SetActive(false);
    }
    
    private void stopTweener() {
        if(_tweener != null) {
            _tweener.Kill( );
            _tweener = null;
        }
    }
    
}
