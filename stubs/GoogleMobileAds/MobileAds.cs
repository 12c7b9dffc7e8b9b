// Stand-in for the interstitial-ad service (GoogleMobileAds): the types src/GoogleMobileAds names
// and an interstitial that logs when it is shown.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            UnityEngine.Engine.Log("interstitial ad: " + adUnitId);
        }
    }
}
