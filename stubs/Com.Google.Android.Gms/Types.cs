// Stand-in for the game-services Java bindings that src/Com names: types only.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class PendingResult<R> where R : Result { }

    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public abstract class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        public abstract Com.Google.Android.Gms.Common.Api.Status getStatus();
        public abstract PlayerStats getPlayerStats();
    }
}
