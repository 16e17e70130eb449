/*
 * Sets up the unlock badge once at Start and does nothing if Statics is not yet set. When all
 * costumes are free it removes the text and places the free banner near the bottom left of the
 * view. Otherwise it removes the banner and shows the unlock percentage floored, so 37.8 reads
 * "37% UNLOCKED", centred near the bottom.
 */
using UnityEngine;

public class UnlockedIndicator : MonoBehaviour
{
    public void Start()
    {
        if (Statics.script == null)
        {
            return;
        }

        if (Settings.ALL_COSTUMES_AVAILABLE == true)
        {
            Destroy(transform.Find("text").gameObject);
            transform.position = new Vector2(Camera.main.transform.position.x - Statics.script.halfScreenW + 4.5f, -Statics.script.halfScreenH + 2.05f);
        }
        else
        {
            Destroy(transform.Find("free-banner").gameObject);
            string text = Mathf.Floor(GiftManager.getInstance().getPercentageUnlocked()) + "% UNLOCKED";
            transform.Find("text").GetComponent<TextMesh>().text = text;
            transform.position = new Vector2(Camera.main.transform.position.x, -Statics.script.halfScreenH + 1.55f);
        }

    }
}
