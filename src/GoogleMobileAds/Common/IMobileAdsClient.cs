using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// This interface is implemented by MobileAds and it defines the client interface for setting
    /// global ad features.
    /// </summary>
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
        /// <summary>
        /// These are global settings: volume and mute apply to the whole app rather than to a
        /// single ad.
        /// </summary>
        void SetApplicationVolume(float volume);
        void SetApplicationMuted(bool muted);
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
