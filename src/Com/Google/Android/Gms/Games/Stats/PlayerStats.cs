using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    // Summary:
    //     Wrapper class for com.google.android.gms.games.stats.PlayerStats
    public interface PlayerStats
    {
        // Summary:
        //     Wrapper for PlayerStats.getAverageSessionLength()
        float getAverageSessionLength();
        // Summary:
        //     Wrapper for PlayerStats.getChurnProbability()
        float getChurnProbability();
        // Summary:
        //     Wrapper for PlayerStats.getDaysSinceLastPlayed()
        int getDaysSinceLastPlayed();
        // Summary:
        //     Wrapper for PlayerStats.getNumberOfPurchases()
        int getNumberOfPurchases();
        // Summary:
        //     Wrapper for PlayerStats.getNumberOfSessions()
        int getNumberOfSessions();
        // Summary:
        //     Wrapper for PlayerStats.getSessionPercentile()
        float getSessionPercentile();
        // Summary:
        //     Wrapper for PlayerStats.getSpendPercentile()
        float getSpendPercentile();
        // Summary:
        //     Wrapper for PlayerStats.getSpendProbability()
        float getSpendProbability();
        // Summary:
        //     Wrapper for PlayerStats.getHighSpenderProbability()
        float getHighSpenderProbability();
        // Summary:
        //     Wrapper for PlayerStats.getTotalSpendNext28Days()
        float getTotalSpendNext28Days();
    }
}
