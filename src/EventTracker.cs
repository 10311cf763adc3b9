using UnityEngine;

/// <summary>
/// Counts kept across runs for the analytics.
/// </summary>
public static class EventTracker
{
    public static int ContinuesPresented;

    public static void Save()
    {
        PlayerPrefs.SetInt("ContinuesPresented", ContinuesPresented);
        PlayerPrefs.Save();
    }
}
