/*
 * Holds the saved progress in static fields that any code can change in memory. SaveData writes
 * every field to PlayerPrefs and then saves. Booleans are stored as 1 or 0, and the gift date is
 * stored as its ToBinary value in text form. A change made without a later SaveData call never
 * reaches PlayerPrefs.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's saved progress.
/// </summary>
public static class PDSaveManager
{
    public static int Coins;
    public static int totalCoinsPurchased;
    public static int giftsAwarded;
    public static DateTime dateLastFreeGift;
    public static int winAPrizeTimesUsedTotal;
    public static bool isMap3Locked;
    public static bool isRated;
    public static bool IsPlayingEndless;

    public static void SaveData()
    {
        PlayerPrefs.SetInt("Coins", Coins);
        PlayerPrefs.SetInt("totalCoinsPurchased", totalCoinsPurchased);
        PlayerPrefs.SetInt("giftsAwarded", giftsAwarded);
        PlayerPrefs.SetString("dateLastFreeGift", dateLastFreeGift.ToBinary().ToString());
        PlayerPrefs.SetInt("winAPrizeTimesUsedTotal", winAPrizeTimesUsedTotal);
        PlayerPrefs.SetInt("isMap3Locked", isMap3Locked ? 1 : 0);
        PlayerPrefs.SetInt("isRated", isRated ? 1 : 0);
        PlayerPrefs.SetInt("IsPlayingEndless", IsPlayingEndless ? 1 : 0);
        PlayerPrefs.Save();
    }
}
