// Stand-in for the interstitial-ad service (GoogleMobileAds): the types src/GoogleMobileAds names
// and an interstitial that loads at once, logs when it is shown and is closed right after.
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

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        /// <summary>Raised when the player closes the shown ad.</summary>
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { loaded = request != null; }

        public bool IsLoaded() { return loaded; }

        /// <summary>Shows a loaded ad once; an ad is shown at most once.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            UnityEngine.Engine.Log("interstitial ad: " + adUnitId);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
