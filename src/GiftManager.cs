/*
 * Keeps a single shared counter of regular and golden gifts, each stored in save data as a granted
 * total minus a used total, and a pool of items the player does not own yet. init waits until save
 * data is ready. It then drops owned items from the pool, raises granted totals that fall below
 * used totals, listens for rule syncs, grants starter gifts on the first play and marks the
 * manager ready. getGift draws from the pool, spends one gift, saves the result and raises events
 * when the total available changes. Luck is kept in PlayerPrefs rather than in save data.
 */
using System;
using System.Collections.Generic;

public class GiftManager {
	private const string SAVE_PREFIX = "p_";
	private static bool DEBUG_MODE = true;
	private static GiftManager _instance;

	public static string INITIATING = "INITIATING";
	public static string READY_TO_UNWRAP = "READY_TO_UNWRAP";
	public static string EVERYTHING_UNWRAPPED = "EVERYTHING_UNWRAPPED";
	public static string YOU_HAVE_IT_ALL = "YOU_HAVE_IT_ALL";

	public event GiftAmountChange onAmountChanged;
	public delegate void GiftAmountChange(int amount);

	public event EverythingUnwrapped onEverythingUnwrapped;
	public event EverythingUnwrapped onHasSomethingToUnwrap;
	public event EverythingUnwrapped onGiftUnwrapped;
	public event EverythingUnwrapped onInitated;
	public event EverythingUnwrapped onServerSync;
	public delegate void EverythingUnwrapped ();

	int _availableGiftsRegular = 0;
	int _availableGiftsGolden = 0;
	int _olsGiftAmunt = 0;
	bool _ready = false;
	bool _isInitted = false;
	float _currLuck;

	int _totalNumberOfGift = 0;
	List<Gift> _probabilityItems = new List<Gift>();
	Gift _emptyGift = new Gift("empty-gift", 0, 0);

	public static GiftManager getInstance() {
		if(_instance == null) {
			_instance = new GiftManager();
		}
		return _instance;
	}

	public Gift getEmptyGift() {
		return _emptyGift;
	}

	public void init() {
		if(_isInitted) return;
		_isInitted = true;

		if(DEBUG_MODE) {
		}

		// PlayerPrefs.GetFloat returns 0 when the key is absent, so a new player starts with no
		// luck.
		_currLuck = UnityEngine.PlayerPrefs.GetFloat("luck");
		if(SaveDataManager.getInstance().isReady ()) {
			onSaveDataReady ();
		} else {
			SaveDataManager.getInstance().onReady += onSaveDataReady;
		}
	}

	void onSaveDataReady () {
		// Unsubscribing keeps a later onReady from running this setup a second time.
		SaveDataManager.getInstance().onReady -= onSaveDataReady;

		removeGiftThatUserAlreadyHas();
		// A granted total below the used total is raised to match it. For example, 3 granted and 5
		// used becomes 5 granted, which leaves 0 available.
		if(SaveDataManager.getInstance().getInt("gifts_regular") < SaveDataManager.getInstance().getInt("gifts_regular_used")) {
			SaveDataManager.getInstance().setInt("gifts_regular", SaveDataManager.getInstance().getInt("gifts_regular_used"));
		}
		if(SaveDataManager.getInstance().getInt("gifts_golden") < SaveDataManager.getInstance().getInt("gifts_golden_used")) {
			SaveDataManager.getInstance().setInt("gifts_golden", SaveDataManager.getInstance().getInt("gifts_golden_used"));
		}

		SaveDataManager.getInstance().rules.getRuleByKey("gifts_regular").onRuleApplied += onGiftAmountSync;
		SaveDataManager.getInstance().rules.getRuleByKey("gifts_golden").onRuleApplied += onGiftAmountSync;
		onGiftAmountSync();

		if(!SaveDataManager.getInstance().getBoolean("has_played_before")) {
			SaveDataManager.getInstance().setBoolean("has_played_before", true);
			giveGiftsGolden(1);
			giveGiftsRegular(4);
		}

		// Set after the starter grants so the next change is compared against the current total.
		_olsGiftAmunt = getNumberOfAvailableGifts();
		_ready = true;

		if (onInitated != null) {
			onInitated();
		}
	}

	public float getPercentageUnlocked() {
		// With 10 items and 4 left in the pool, this is 100/10*6 = 60. With no items added, it is
		// Infinity*0, which gives NaN and is reported as 0.
		float percentage = 100f / _totalNumberOfGift * (_totalNumberOfGift - getAvailableItems());
		if(float.IsNaN(percentage)) percentage = 0;
		return percentage;
	}

	public int getAvailableItems() {
		return _probabilityItems.Count;
	}
	
	void onGiftAmountSync() {
		_availableGiftsRegular = getAvailableGiftsRegular();
		_availableGiftsGolden = getAvailableGiftsGolden();
		fireGiftAmountChanged();
	}

	public int GetAvailableGiftsGolden() {
		return _availableGiftsGolden;
	}

	/// <summary>
	/// Runs whenever an item's rule is applied, so items unlocked by a sync leave the pool.
	/// </summary>
	void onGiftUnlockSync() {
		removeGiftThatUserAlreadyHas();
		onGiftAmountSync();

		if (onServerSync != null) {
			onServerSync();
		}
	}

	int getAvailableGiftsRegular() {
		int available = SaveDataManager.getInstance().getInt("gifts_regular") - SaveDataManager.getInstance().getInt("gifts_regular_used");
		if(available < 0) available = 0;
		return available; 
	}

	int getAvailableGiftsGolden() {
		int available = SaveDataManager.getInstance().getInt("gifts_golden") - SaveDataManager.getInstance().getInt("gifts_golden_used");
		if(available < 0) available = 0;
		return available;
	}

	void removeGiftThatUserAlreadyHas() {
		int maxLength = _probabilityItems.Count;

		Gift currItem = null;
		// After a RemoveAt, the index steps back so the item that shifted into slot i is still
		// checked.
		for(int i = 0; i < maxLength; i++) {
			currItem = _probabilityItems[i];
			if(doesUserHave(currItem.id)) {
				_probabilityItems.RemoveAt(i);
				maxLength--;
				i--;
			}
		}
	}

	public void addProbabilityGift(string id, float chance, float chanceOutOf = 1f) {
		// Each item is backed by a true-over-false rule under the prefixed key. On a
		// selective-sync save system, that key is also registered as a BOOL value.
		RuleTrueOverFalse rule = new RuleTrueOverFalse(SAVE_PREFIX + id);
		SaveDataManager.getInstance().rules.addRule(rule);
		if(SaveDataManager.getInstance() is SaveDataSystemSelectiveSync) {
			SaveDataSystemSelectiveSync selectiveSD = SaveDataManager.getInstance() as SaveDataSystemSelectiveSync;
			selectiveSD.addSyncValue(SAVE_PREFIX + id, "BOOL");
		}
		_totalNumberOfGift++;
		_probabilityItems.Add(new Gift(id, chance, chanceOutOf));
		rule.onRuleApplied += onGiftUnlockSync;
	}

	public int getNumberOfAvailableGifts() {
		return _availableGiftsRegular + _availableGiftsGolden;
	}

	public bool isGiftGolden() {
		return _availableGiftsGolden > 0;
	}

	public void giveGiftsRegular(int amount) {
		int regularTotal = SaveDataManager.getInstance().getInt("gifts_regular") + amount;
		SaveDataManager.getInstance().setInt("gifts_regular", regularTotal);
		this._availableGiftsRegular = getAvailableGiftsRegular();
		fireGiftAmountChanged();
	}

	public void giveGiftsGolden(int amount) {
		int goldenTotal = SaveDataManager.getInstance().getInt("gifts_golden") + amount;
		SaveDataManager.getInstance().setInt("gifts_golden", goldenTotal);
		this._availableGiftsGolden = getAvailableGiftsGolden();
		fireGiftAmountChanged();
	}

	/// <summary>
	/// Events fire only when the total changes. A drop from a positive total to 0 fires
	/// onEverythingUnwrapped, a rise from 0 fires onHasSomethingToUnwrap, and any change fires
	/// onAmountChanged.
	/// </summary>
	void fireGiftAmountChanged() {
		int amount = getNumberOfAvailableGifts();
		if(_olsGiftAmunt == amount) return;

		if(_olsGiftAmunt > 0 && amount == 0) {
			if(onEverythingUnwrapped != null) onEverythingUnwrapped();
		} else if(_olsGiftAmunt == 0 && amount > 0) {
			if(onHasSomethingToUnwrap != null) onHasSomethingToUnwrap();
		}

		if(onAmountChanged != null) onAmountChanged(amount);
		_olsGiftAmunt = amount;	
	}

	public string getStatus() {
		string status = READY_TO_UNWRAP;

		// An empty pool outranks a zero gift count, so an owner of everything sees YOU_HAVE_IT_ALL
		// even with gifts left.
		if(!_ready) {
			status = INITIATING;
		} else {
			if(_probabilityItems.Count == 0) {
				status = YOU_HAVE_IT_ALL;
			} else if(getNumberOfAvailableGifts() == 0) {
				status = EVERYTHING_UNWRAPPED;
			}
		}

		return status;
	}

	public Gift getGift() {
		if(getStatus() != READY_TO_UNWRAP) return null;
		
		// Golden gifts are spent first, because the check is only whether any golden gift remains.
		bool goldenGift = isGiftGolden();

		Gift giftToGive = null;
		if(goldenGift) {
			giftToGive = getRandomGiftGuaranteed();
		} else {
			giftToGive = getRandomGift(_currLuck);
		}

		giftUnwrapped(giftToGive);
		fireGiftAmountChanged();

		return giftToGive;
	}

	Gift getRandomGift(float luck) {
		// Luck below 1 is raised to 1. Since each empty draw adds 0.02 to a luck that starts at 0,
		// luck first exceeds 1 after 50 consecutive empty draws.
		if(luck < 1) luck = 1;
		
		Gift giftToGive = null;
		Gift randomGift = getRandomGiftGuaranteed(false);
		// The candidate is kept and removed from the pool only if the roll, taken between 0 and
		// its chanceOutOf, is within its luck-adjusted chance. Otherwise the shared empty gift is
		// returned.
		float random = UnityEngine.Random.Range(0, randomGift.chanceOutOf);
		if(random <= randomGift.getChanceWithLuck(luck)) {
			giftToGive = randomGift;
			int index = _probabilityItems.IndexOf(randomGift);
			_probabilityItems.RemoveAt(index);
		}

		if(giftToGive == null) giftToGive = _emptyGift;

		return giftToGive;
	}

	/// <summary>
	/// Each item gets a cumulative range of its weight at luck 1. For weights of 0.2 and 0.3, the
	/// ranges are [0,0.2] and [0.2,0.5] and the roll falls in [0,0.5]; a roll of exactly 0.2 goes
	/// to the first item. With use false, the picked item stays in the pool, and an empty pool
	/// returns null.
	/// </summary>
	Gift getRandomGiftGuaranteed(bool use = true) {
		Gift pickedGift = null;
		int maxLength = _probabilityItems.Count;

		float chanceCombined = 0;
		Gift currItem = null;
		for(int i = 0; i < maxLength; i++) {
			currItem = _probabilityItems[i];
			currItem.chanceStepStart = chanceCombined;
			chanceCombined += currItem.getChanceWithLuck(1f);
			currItem.chanceStepEnd = chanceCombined;
		}

		float random = UnityEngine.Random.Range(0, chanceCombined);

		for(int i = 0; i < maxLength; i++) {
			currItem = _probabilityItems[i];
			if(random >= currItem.chanceStepStart && random <= currItem.chanceStepEnd) {
				pickedGift = currItem;
				
				if(use) _probabilityItems.RemoveAt(i);

				break;
			}
		}

		return pickedGift;
	}

	void giftUnwrapped(Gift gift) {
		// This is evaluated before the used counter rises, so it selects the same kind of gift
		// that getGift drew for.
		bool goldenGift = isGiftGolden();

		if(goldenGift) {
			int goldenUsed = SaveDataManager.getInstance().getInt("gifts_golden_used") + 1;
			SaveDataManager.getInstance().setInt("gifts_golden_used", goldenUsed);
			this._availableGiftsGolden = getAvailableGiftsGolden();

		} else {
			int regularUsed = SaveDataManager.getInstance().getInt("gifts_regular_used") + 1;
			SaveDataManager.getInstance().setInt("gifts_regular_used", regularUsed);
			this._availableGiftsRegular = getAvailableGiftsRegular();
		}

		// A real item resets luck to 0 and records ownership under its prefixed key. An empty gift
		// adds 0.02 to luck.
		if(gift != _emptyGift) {
			_currLuck = 0;
			SaveDataManager.getInstance().setBoolean(SAVE_PREFIX + gift.id, true);
		} else {
			_currLuck += 0.02f;
		}
		UnityEngine.PlayerPrefs.SetFloat("luck", _currLuck);
		if(onGiftUnwrapped != null) onGiftUnwrapped();
	}

	public bool doesUserHave(string giftId) {
		const bool value = true;

		// When this setting is on, every item counts as owned, so pruning empties the pool and the
		// status becomes YOU_HAVE_IT_ALL.
		if(Settings.ALL_COSTUMES_AVAILABLE) {
			return value;
		} else {
			return SaveDataManager.getInstance().getBoolean(SAVE_PREFIX + giftId) == value;
		}
	}
}
