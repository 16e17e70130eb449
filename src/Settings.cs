/*
 * Holds per-platform build switches. In the editor, OnValidate overwrites the serialized switches
 * with a preset for the chosen platform, except under CustomDebugSettings, which leaves them as
 * edited. At runtime Awake copies them, with the platform, into static fields that other code
 * reads. Until some Settings component's Awake runs, those statics hold false and 0.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
    /// <summary>
    /// Explicit values 0 to 6. Any other number cast to Platform falls into OnValidate's default
    /// case.
    /// </summary>
    public enum Platform
    {
        iOS = 0,
        Android = 1,
        Amazon = 2,
        ProjectWest = 3,
        Windows = 4,
        Website = 5,
        CustomDebugSettings = 6
    }

    /// <summary>
    /// Static copies of the serialized switches, written in Awake, so with several Settings objects
    /// the last one to wake decides.
    /// </summary>
    public static bool USE_BANNER;
    public static bool USE_TOP_ADS;
    public static bool USE_INTERSTITIAL_ADS;
    public static bool USE_IAP;
    public static bool USE_RATEOURAPP;
    public static bool USE_LOCAL_PUSH;
    public static bool SHOW_MERCHANDISE_BTN;
    public static bool ALL_COSTUMES_AVAILABLE;

    /// <summary>
    /// Scale values from the inspector: 1 in every preset except ProjectWest, which uses 1.5 for
    /// normal and 4 for golden.
    /// </summary>
    public static float GOLDEN_DROP_RATE_SCALE;
    public static float DROP_RATE_SCALE;

    /// <summary>
    /// Chosen in the inspector; OnValidate switches on it and Awake copies it to _currentPlatform.
    /// </summary>
    public Platform currentPlatform;

	private static Platform _currentPlatform;

    // COMPNAY SETTINGS
    [Header("Use Settings")]
    [SerializeField]
    private bool useBanner;
    [SerializeField]
    private bool useTopAds;
    [SerializeField]
    private bool useInterstitialAds;
    [SerializeField]
    private bool useInAppPurchase;
    [SerializeField]
    private bool useRateOurApp;
    [SerializeField]
    private bool useLocalPush;
    [SerializeField]
    private bool showMerchandiseButton;
    [SerializeField]
    private bool allCostumesAvailable;

    [SerializeField]
    [Header("Droprate Settings")]
    private float dropRateChance = 1;
    [SerializeField]
    private float goldenDropRateChance = 1;

    public void Awake()
    {
        USE_BANNER = useBanner;
        USE_TOP_ADS = useTopAds;
        USE_INTERSTITIAL_ADS = useInterstitialAds;
        USE_IAP = useInAppPurchase;
        USE_RATEOURAPP = useRateOurApp;
        USE_LOCAL_PUSH = useLocalPush;
        SHOW_MERCHANDISE_BTN = showMerchandiseButton;
        ALL_COSTUMES_AVAILABLE = allCostumesAvailable;
        DROP_RATE_SCALE = dropRateChance;
        GOLDEN_DROP_RATE_SCALE = goldenDropRateChance;
		
		_currentPlatform = currentPlatform;
    }
	
	/// <summary>
	/// Before any Awake, _currentPlatform holds the enum's default of 0, so only
	/// isPlatform(Platform.iOS) returns true.
	/// </summary>
	public static bool isPlatform(Platform type)
	{
		return _currentPlatform == type;
	}

    /// <summary>
    /// Unity calls this when inspector values change. Picking a platform resets every switch at
    /// once, and a hand edit under any preset platform is overwritten on the next validation.
    /// </summary>
    public void OnValidate()
    {
        switch (currentPlatform)
        {
            // iOS is the only preset that turns interstitial ads on.
            case Platform.iOS:
                useBanner = true;
                useTopAds = true;
                useInterstitialAds = true;
                useInAppPurchase = true;
                useRateOurApp = true;
                useLocalPush = true;
                showMerchandiseButton = false;
                allCostumesAvailable = false;
                goldenDropRateChance = 1;
                dropRateChance = 1;
                break;
            // Android and Amazon share the same preset: ads, purchases, rating and local push on,
            // interstitials off.
            case Platform.Android:
                useBanner = true;
                useTopAds = true;
                useInterstitialAds = false;
                useInAppPurchase = true;
                useRateOurApp = true;
                useLocalPush = true;
                showMerchandiseButton = false;
                allCostumesAvailable = false;
                goldenDropRateChance = 1;
                dropRateChance = 1;
                break;
            case Platform.Amazon:
                useBanner = true;
                useTopAds = true;
                useInterstitialAds = false;
                useInAppPurchase = true;
                useRateOurApp = true;
                useLocalPush = true;
                showMerchandiseButton = false;
                allCostumesAvailable = false;
                goldenDropRateChance = 1;
                dropRateChance = 1;
                break;
            // Turns off every ad, purchase, rating and push switch, makes all costumes available
            // and raises both drop scales.
            case Platform.ProjectWest:
                useBanner = false;
                useTopAds = false;
                useInterstitialAds = false;
                useInAppPurchase = false;
                useRateOurApp = false;
                useLocalPush = false;
                showMerchandiseButton = false;
                allCostumesAvailable = true;
                goldenDropRateChance = 4;
                dropRateChance = 1.5f;
                break;
            case Platform.Windows:
                useBanner = true;
                useTopAds = true;
                useInterstitialAds = false;
                useInAppPurchase = true;
                useRateOurApp = true;
                // Same as Android except that local push is off.
                useLocalPush = false;
                showMerchandiseButton = false;
                allCostumesAvailable = false;
                goldenDropRateChance = 1;
                dropRateChance = 1;
                break;
            // Everything off, with costumes locked and both scales at 1.
            case Platform.Website:
                useBanner = false;
                useTopAds = false;
                useInterstitialAds = false;
                useInAppPurchase = false;
                useRateOurApp = false;
                useLocalPush = false;
                showMerchandiseButton = false;
                allCostumesAvailable = false;
                goldenDropRateChance = 1;
                dropRateChance = 1;
                break;
            // Keeps whatever values were set by hand.
            case Platform.CustomDebugSettings:
                break;
            // Sets the same values as iOS except useTopAds and useInterstitialAds, which keep
            // their current values.
            default:
                // iOS
                useBanner = true;
                useInAppPurchase = true;
                useRateOurApp = true;
                useLocalPush = true;
                showMerchandiseButton = false;
                allCostumesAvailable = false;
                goldenDropRateChance = 1;
                dropRateChance = 1;
                break;
        }
    }
}
