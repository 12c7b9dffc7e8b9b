/*
 * Declares ten read-only player statistic getters, seven returning single-precision floats and
 * three returning 32-bit integers; the interface holds no state and sets no order for calling
 * them.
 */
#pragma warning disable 1591

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// Stub for PlayerStats
    /// </summary>
    public interface PlayerStats
    {

        global::System.Single getAverageSessionLength();

        global::System.Single getChurnProbability();

        global::System.Int32 getDaysSinceLastPlayed();

        global::System.Int32 getNumberOfPurchases();

        global::System.Int32 getNumberOfSessions();

        global::System.Single getSessionPercentile();

        global::System.Single getSpendPercentile();

        global::System.Single getSpendProbability();

        global::System.Single getHighSpenderProbability();

        global::System.Single getTotalSpendNext28Days();
    }
}
