/*
 * An overlay that persists across scenes and adds a FrontConfetti entry for as long as it exists.
 * It closes itself on a mouse release or Space, once at least one second has passed since Start.
 */
using UnityEngine;

public class OverlayFreeCostumesVersion : Overlay
{
    private float _startTime;

    public override void Start()
    {
        base.Start();

        DontDestroyOnLoad(this);
        _startTime = Time.fixedTime;

        FrontConfetti.script.add(-1);
    }

    public void OnDestroy()
    {
        FrontConfetti.script.remove();
    }

    public void Update()
    {
        // Any input within the first second after Start is ignored.
        if (Time.fixedTime - _startTime < 1f)
        {
            return;
        }

        if (Input.GetMouseButtonUp(0) == true
            || Input.GetKeyDown(KeyCode.Space) == true)
        {
            SoundEffects.script.play(SoundEffects.script.click, -1, true);
            remove();
        }
    }
}
