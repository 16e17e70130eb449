/*
 * Offers gift-pack reminders when a level_ scene loads after the gift_unwrapping scene, by adding
 * an Overlay unless an answer is already stored. AllowNotifications stores yes, clears pending
 * local pushes and schedules one reminder if gifts remain. DisallowNotifications stores no and
 * clears the pending pushes.
 */
using UnityEngine;

public class PackNotificationSender : MonoBehaviour
{
	public const string NOTIFICATION_REMINDERS_WANTED_KEY = "settings-pack-reminders";

	public static PackNotificationSender script = null;

	/// <summary>
	/// Seconds until the reminder fires; 86400 is one day.
	/// </summary>
	public int reminderDelay = 86400;

	private bool _giftsSeen;

	public void Start()
	{
		script = this;
		DontDestroyOnLoad(this);

		if (Settings.USE_LOCAL_PUSH && !PlayerPrefs.HasKey(NOTIFICATION_REMINDERS_WANTED_KEY))
		{
			ManagerTransition.script.onSceneLoaded += onSceneLoaded;
		}
	}

	private void onSceneLoaded()
	{
		// Loading gift_unwrapping only sets the flag. The first level_ scene after it
		// unsubscribes, so the offer comes at most once per subscription.
		if (Application.loadedLevelName == "gift_unwrapping")
		{
			_giftsSeen = true;
		}
		else if (_giftsSeen && Application.loadedLevelName.Contains("level_"))
		{
			ManagerTransition.script.onSceneLoaded -= onSceneLoaded;
			if (!PlayerPrefs.HasKey(NOTIFICATION_REMINDERS_WANTED_KEY))
			{
				OverlayManager.script.add(typeof(Overlay));
			}
		}
	}

	public void AllowNotifications()
	{
		PlayerPrefs.SetString(NOTIFICATION_REMINDERS_WANTED_KEY, "yes");
		LocalPushHandler.GetInstance().DeleteAll();

		if (GiftManager.getInstance().getNumberOfAvailableGifts() > 0)
		{
			LocalPushMessage message = new LocalPushMessage();
			message.title = "Daddy Long Legs";
			message.message = "Your gift packs are waiting to be unwrapped!";
			message.delayInSeconds = reminderDelay;
			LocalPushHandler.GetInstance().Create(message);
		}
	}

	public void DisallowNotifications()
	{
		PlayerPrefs.SetString(NOTIFICATION_REMINDERS_WANTED_KEY, "no");
		LocalPushHandler.GetInstance().DeleteAll();
	}
}
