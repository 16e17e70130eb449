/*
 * A rate prompt that hides the main UI and the character while it exists and shows them again when
 * destroyed. Each mouse-button release is tested against three button colliders. A hit on now,
 * later or never plays the click sound and raises onMessageClick with that word.
 */
using UnityEngine;

public class RateMessageBox : MonoBehaviour
{
    public delegate void MessageClick(string type);
    public event MessageClick onMessageClick;

    private BoxCollider2D _btnNow;
    private BoxCollider2D _btnLater;
    private BoxCollider2D _btnNever;
    private string clicked = string.Empty;

    public void Start()
    {
        // Needs children named info-rate-now, info-rate-later and info-rate-never, each with a
        // BoxCollider2D, or these lookups fail.
        _btnNow = transform.Find("info-rate-now").gameObject.GetComponent<Collider2D>() as BoxCollider2D;
        _btnLater = transform.Find("info-rate-later").gameObject.GetComponent<Collider2D>() as BoxCollider2D;
        _btnNever = transform.Find("info-rate-never").gameObject.GetComponent<Collider2D>() as BoxCollider2D;

        if(MainUI.script)
        {
            MainUI.script.gameObject.SetActive(false);
        }

        if (Character.script.gameObject)
        {
            Character.script.gameObject.SetActive(false);
        }
    }

    public void OnDestroy()
    {
        if(MainUI.script)
        {
            MainUI.script.gameObject.SetActive(true);
        }

        if (Character.script.gameObject)
        {
            Character.script.gameObject.SetActive(true);
        }
    }

    public void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // The release point is converted through the UI camera, so the colliders are tested in
            // that camera's world space.
            Vector2 pos = Statics.script.cameraUI.ScreenToWorldPoint(Input.mousePosition);

            if (_btnNow.OverlapPoint(pos))
            {
                SoundEffects.script.play(SoundEffects.script.click, -1f, true);
                clicked = "now";
            }
            else if (_btnLater.OverlapPoint(pos))
            {
                SoundEffects.script.play(SoundEffects.script.click, -1f, true);
                clicked = "later";
            }
            else if (_btnNever.OverlapPoint(pos))
            {
                SoundEffects.script.play(SoundEffects.script.click, -1f, true);
                clicked = "never";
            }
            else
            {
                // A release outside all three buttons raises nothing, and the field is also reset
                // after every raised event.
                clicked = string.Empty;
            }

            if (clicked != string.Empty && onMessageClick != null)
            {
                onMessageClick(clicked);
                clicked = string.Empty;
            }
        }
    }
}
