#pragma warning disable 1591

using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// Stub for Stats
    /// </summary>
    public interface Stats
    {

        /// <summary>
        /// Returns a pending result rather than the stats themselves; getPlayerStats is read from
        /// that result once it has loaded.
        /// </summary>
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }

    /// <summary>
    /// Stub for Stats_LoadPlayerStatsResult
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Result
    {

        PlayerStats getPlayerStats();
    }
}
