using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// This interface is implemented by AdLoader and it defines the client interface for accessing
    ///  a custom native ad template.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();
        /// <summary>
        /// Assets are looked up by name. GetAvailableAssetNames lists the names that the image and
        /// text getters take.
        /// </summary>
        byte[] GetImageByteArray(string key);
        List<string> GetAvailableAssetNames();
        string GetText(string key);
        /// <summary>
        /// assetName picks which asset the click is reported against.
        /// </summary>
        void PerformClick(string assetName);
        void RecordImpression();
    }
}
