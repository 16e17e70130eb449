/*
 * Gives one regular gift every interval seconds, first after one interval, while the object
 * survives scene loads. It cancels the timer once the gift manager reports that everything is
 * owned.
 */
using UnityEngine;

public class PackIntervalRewarder : MonoBehaviour
{
	public static PackIntervalRewarder script = null;

	public float interval = 3600f;

	public void Start()
	{
		script = this;
		DontDestroyOnLoad(this);
		// interval is read only here, so a later change does not affect the running timer.
		InvokeRepeating("reward", interval, interval);
	}

	private void reward()
	{
		if (GiftManager.getInstance().getStatus() == GiftManager.YOU_HAVE_IT_ALL)
		{
			StopCurrentTimer();
			return;
		}

		GiftManager.getInstance().giveGiftsRegular(1);
	}

	public void StopCurrentTimer()
	{
		CancelInvoke("reward");
	}
}
