/*
 * Fall message that offers a rewarded video, which grants numOfRewards gifts once it has been
 * watched. Listening to the video system's status and to clicks starts when the message is shown
 * and stops on destroy. Status events then drive the message: a cached video or a declined play
 * shows it again, while a failed or maxed-out cache hides and kills it.
 */
using UnityEngine;

public class FallMessageAd : FallMessage
{
	public int numOfRewards = 5;
	public float availableGiftsInfluence = 0.25f; // every gift used * influence, increase odds
	
	public override void showMessage()
	{
		startListen();
		base.showMessage();
	}
	
	public override void OnDestroy()
	{
		stopListen();
		base.OnDestroy();
	}

	public override float getMessageShowOdds()
	{
		// The odds are zero when banners are off, every gift is owned, the ad manager is missing,
		// the daily maximum is reached or no video is cached.
		if (!Settings.USE_BANNER || GiftManager.getInstance().getStatus() == GiftManager.YOU_HAVE_IT_ALL || VideoAdsManager.script == null || VideoAdsManager.script.getSystem().isDailyMax() || !VideoAdsManager.script.getSystem().isVideoCached())
		{
			return 0;
		}
		
		// More available gifts lower the odds: with 4 gifts and influence 0.25 the result is 1.5 /
		// (1 + 1) = 0.75, and with none it is 1.5.
		return 1.5f / (1 + GiftManager.getInstance().getNumberOfAvailableGifts() * availableGiftsInfluence);
	}

	private void stopListen()
	{
		if (VideoAdsManager.script != null)
		{
			VideoAdsManager.script.getSystem().onStatus -= onAdStatus;
		}
		onClick -= onVidClick;
	}
	
	
	private void startListen()
	{
		VideoAdsManager.script.getSystem().onStatus += onAdStatus;
		onClick += onVidClick;
	}
	
	private void onVidClick()
	{
		// Clicks are ignored while the message is hidden.
		if (!isMessageVisible())
		{
			return;
		}

		VideoAdsManager.script.getSystem().playVideo();
		hideMessage(0.5f);
	}
	
	private void onAdStatus(string status)
	{
		if (status == AbstractVideoAd.CACHE_LOAD_SUCCESS)
		{
			base.showMessage();
		}
		
		if (status == AbstractVideoAd.PLAY_SUCCESS)
		{
			onAdViewed();
		}
		
		if (status == AbstractVideoAd.CACHE_FAILED_MAX_USED)
		{
			hideMessageAndKill(0.5f);
		}
		
		if (status == AbstractVideoAd.PLAY_USER_DECLINED)
		{
			base.showMessage();
		}
		
		if (status == AbstractVideoAd.CACHE_LOAD_FAIL)
		{
			hideMessageAndKill(0.5f);
		}
	}

	private void onAdViewed()
	{
		GiftManager.getInstance().giveGiftsRegular(numOfRewards);
		SoundEffects.script.turnOn();
		// The next video is cached right away, ready for the next offer.
		VideoAdsManager.script.getSystem().loadToCache();
	}
}
