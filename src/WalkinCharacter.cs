/*
 * A character figure that can be tweened around in local space and hidden after a move. Awake
 * records the start position and takes the first AnimationAbstract found among its children. It
 * also collects the CostumeApplier on each child's first child, then switches all appliers off.
 * enableCostumeAppliers and disableCostumeAppliers toggle the whole set together. Only one
 * position tween runs at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class WalkinCharacter : MonoBehaviour
{
    public string levelToLoad = string.Empty;
    [HideInInspector]
    public Vector3 positionStart;

    private List<CostumeApplier> _costumeAppliers = new List<CostumeApplier>();
    private Tweener _tweener;
    private Transform _cachedTransforn;

    [HideInInspector]
    public AnimationAbstract charAnimation;
    private bool _hideOnDone;

    public void Awake()
    {
        _cachedTransforn = transform;
        // Recorded in local space to match the localPosition property that tweenTo drives.
        positionStart = _cachedTransforn.localPosition;

        int count = _cachedTransforn.childCount;
        CostumeApplier costumeApplier = null;
        Transform child = null;

        for (int i = 0; i < count; i++)
        {
            child = transform.GetChild(i);

            // Once one animation is found, any later ones among the children are ignored.
            if (charAnimation == null)
            {
                AnimationAbstract charAnim = child.GetComponent<AnimationAbstract>();
                if (charAnim != null)
                {
                    charAnimation = charAnim;
                }
            }

            // Every child needs at least one child of its own; GetChild(0) fails on a childless
            // one.
            costumeApplier = child.GetChild(0).GetComponent<CostumeApplier>();

            if (costumeApplier != null)
            {
                _costumeAppliers.Add(costumeApplier);
            }
        }

        disableCostumeAppliers();
    }
    
    public void disableCostumeAppliers()
    {
        int count = _costumeAppliers.Count;
        CostumeApplier costumeApplier = null;

        for (int i = 0; i < count; i++)
        {
            costumeApplier = _costumeAppliers[i];
            costumeApplier.gameObject.SetActive(false);
        }
    }


    public void enableCostumeAppliers()
    {
        int count = _costumeAppliers.Count;
        CostumeApplier costumeApplier = null;

        for (int i = 0; i < count; i++)
        {
            costumeApplier = _costumeAppliers[i];
            costumeApplier.gameObject.SetActive(true);
        }
    }

    public void killTweens()
    {
        if (_tweener != null)
        {
            _tweener.Kill();
            _tweener = null;
        }
    }

    public void tweenTo(Vector3 newPos, bool hideOnDone = false)
    {
        // Killing the old tween means its completion callback never runs, so a hide requested by
        // an earlier move is dropped.
        killTweens();
        _hideOnDone = hideOnDone;

        // A 0.7-second ease-out move. With hideOnDone the object is deactivated on arrival, and
        // nothing here activates it again.
        _tweener = HOTween.To(_cachedTransforn, 0.7f, new TweenParms()
            .Prop("localPosition", newPos)
            .Ease(EaseType.EaseOutExpo)
            .OnComplete(onAnimationDone)
        );
    }

    private void onAnimationDone()
    {
        if (_hideOnDone)
        {
            gameObject.SetActive(false);
        }
    }
}
