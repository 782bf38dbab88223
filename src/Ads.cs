/*
 * Keeps one persistent object that initialises Unity Ads and loads and shows AdMob interstitials,
 * reached by callers through the static Inst. Start picks the Android IDs and initialises Unity
 * Ads. RequestInterstitial has to run before ShowInterstitial, which shows only an interstitial
 * that has finished loading. ShowUnityAds shows nothing when no ad is ready and re-runs
 * initialisation instead.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class Ads : MonoBehaviour
{
    private bool testMode = false;

    private string gameId ;
    private string androidGameId = "YOUR_UNITY_ADS_GAME_ID";
    private string iosGameId = string.Empty;

    private string admobAdsId;
    private string androidAdmobId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    private string iosAdmobId = string.Empty;

    private InterstitialAd interstitial;

    public static Ads Inst;

    void Awake()
    {
        // The first instance becomes Inst and survives scene loads; a later duplicate, such as one
        // from a reloaded scene, destroys its own game object.
        if (Inst == null)
        {
            Inst = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (Inst != this)
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        // Only the Android IDs are chosen, so the iOS fields are never read.
        gameId = androidGameId;
        admobAdsId = androidAdmobId;

        InitUnityAds();
    }

    private void InitUnityAds() {
        if (string.IsNullOrEmpty(gameId))
        {
            Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
            return;
        }

        if (Advertisement.isSupported)
        {
            if (Advertisement.isInitialized)
            {
                Debug.Log("Unity Ads is already initialized.");
            }
            else
            {
                Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.",
                            gameId, (testMode ? "enabled" : "disabled")));
                Advertisement.Initialize(gameId, testMode);
            }
        }
        else
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
        }
    }

    #region admob ads
    public void RequestInterstitial() {
        // Each call replaces the stored interstitial with a new one and starts loading it, so only
        // the latest request can be shown.
        interstitial = new InterstitialAd(admobAdsId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    public void ShowInterstitial() {
        if (interstitial.IsLoaded()) {
            interstitial.Show();
        }
    }
    #endregion

    #region unity ads
    public void ShowUnityAds()
    {
        // When nothing is ready, initialisation is retried so a later call may succeed.
        if (!Advertisement.IsReady()) {
            Debug.Log("Ads not ready for default placement");
            InitUnityAds();
            return;
        }

        Advertisement.Show();
    }

    public bool IsUnityAdsAvailable() {
        return Advertisement.IsReady();
    }
    #endregion
}
