#pragma warning disable 1591

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Stub for Result
    /// </summary>
    public interface Result
    {

        /// <summary>
        /// Stats_LoadPlayerStatsResult extends this interface, so player stats results also expose
        /// getStatus.
        /// </summary>
        Status getStatus();
    }
}
