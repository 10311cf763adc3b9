using System;
using UnityEngine;

/// <summary>
/// The game's main manager: its UI, the maps and the free gifts.
/// </summary>
public class PixelDodgeManager : MonoBehaviour
{
    public static PixelDodgeManager Instance;

    public GameUI gameUI;
    public MapController MapController;
    public int CostWinAPrize;

    // Minutes from one free gift to the next, and the coins a rewarded video gives.
    const float NextGiftMinutes = 180;
    const int VideoGiftCoins = 20;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public float GetNextGiftTime()
    {
        return NextGiftMinutes;
    }

    public bool isGiftAvailable()
    {
        return UnbiasedTime.Instance.Now() - PDSaveManager.dateLastFreeGift >= TimeSpan.FromMinutes(GetNextGiftTime());
    }

    public void ShowVideoGift()
    {
        PDSaveManager.Coins += VideoGiftCoins;
        EventManager.TriggerEvent("PDCoinReceived", new PDGameCoinEvent() { amount = VideoGiftCoins, source = "VIDEO" });
        PDSaveManager.SaveData();
    }
}
