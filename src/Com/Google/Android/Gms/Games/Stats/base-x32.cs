/*
 * Bindings for Play Games player statistics: Stats starts an asynchronous load for a client, and
 * its result hands over a PlayerStats snapshot of session, engagement and spending figures.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        /// <summary>
        /// The bool argument is passed through unchanged to the Java load call.
        /// </summary>
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(
            Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1,
            bool arg_bool_2);
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// Averages, probabilities and percentiles are floats; day, session and purchase counts are
    /// ints.
    /// </summary>
    public interface PlayerStats
    {
        float getAverageSessionLength();
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// Extends Result, so a status can be checked before reading the stats.
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
}
