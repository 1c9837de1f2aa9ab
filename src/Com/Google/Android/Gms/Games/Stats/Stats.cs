/*
 * Declares the stats interface: loadPlayerStats takes a GoogleApiClient and a bool and returns a
 * pending result whose getPlayerStats gives a PlayerStats object.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
    // Summary:
    //     Wrapper class for com.google.android.gms.games.stats.Stats
    public interface Stats
    {
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResult> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
}
