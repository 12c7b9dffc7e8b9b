using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents an user's gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown comes first, so default(Gender) and an unset field are both Unknown.
        /// </summary>
        Unknown,

        Male,

        Female
    }
}
