// Stand-ins for the Unity Ads and Google Mobile Ads SDKs: no ad service here; an ad shown is a line on standard output.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>
        /// Fixed true here, whereas in Unity Ads it depends on the platform.
        /// </summary>
        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) => isInitialized = true;

        public static bool IsReady() => isInitialized;

        public static void Show() => Console.WriteLine("ad: Unity Ads video");
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show() => Console.WriteLine("ad: AdMob interstitial " + adUnitId);
    }
}
