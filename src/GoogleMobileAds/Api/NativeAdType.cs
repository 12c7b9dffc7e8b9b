using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a Native ad type.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// The only native ad type here; its assets are read through ICustomNativeTemplateClient.
        /// </summary>
        CustomTemplate
    }
}
