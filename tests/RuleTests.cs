/*
 * Exercises the banner, store, friends, share and swipe rules against a fresh scene built by
 * SceneTest, with one fact per rule. Each test drives the game through static state, such as
 * PDSaveManager fields, EventManager events and switches like Advertisement.videoReady or
 * UnityPurchasing.purchasesApproved, then asserts on the objects that result. The base class's
 * Dispose restores those switches afterwards, so a test may flip them freely. Because all of this
 * state is static, the tests rely on running one at a time.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void Banners_PanelRisesOverEmptyTopTracks()
    {
        // With both counters at zero, the test expects no top track, a free-gift middle track and
        // a win-a-prize bottom track.
        PDSaveManager.giftsAwarded = 0;
        PDSaveManager.winAPrizeTimesUsedTotal = 0;
        scene.Banners.ShowBanners();
        Assert.Equal(BannerSystem.TRACK_TYPE.NONE, scene.Banners.CurrentTrack1);
        Assert.Equal(BannerSystem.TRACK_TYPE.FREE_GIFT, scene.Banners.CurrentTrack2);
        Assert.True(scene.Banners.BannerMiddleGift.activeSelf);
        Assert.Equal(BannerSystem.TRACK_TYPE.WIN_A_PRIZE, scene.Banners.CurrentTrack3);
        // The expected height moves from 118 to 236 once the middle track is empty as well, so the
        // panel's y depends on which tracks are shown.
        Assert.Equal(118, scene.Banners.transform.position.y);

        // Seed 18 draws 12 (no track 1) and 9 (no gift track) while no gift is due.
        PDSaveManager.giftsAwarded = 3;
        // Fixing the seed makes ShowBanners' random draws repeatable, so the tracks expected below
        // hold on every run.
        UnityEngine.Random.InitState(18);
        scene.Banners.ShowBanners();
        Assert.Equal(BannerSystem.TRACK_TYPE.NONE, scene.Banners.CurrentTrack2);
        Assert.False(scene.Banners.BannerMiddleGift.activeSelf);
        Assert.Equal(236, scene.Banners.transform.position.y);
    }

    [Fact]
    public void Banners_RateUsWhenAdsAreUnavailable()
    {
        // With no video ready, the top track is expected to fall back to rate-us.
        Advertisement.videoReady = false;
        scene.Banners.ShowBanners();

        Assert.Equal(BannerSystem.TRACK_TYPE.RATEUS, scene.Banners.CurrentTrack1);
        Assert.True(scene.Banners.BannerTopRateUs.activeSelf);
    }

    [Fact]
    public void Banners_GiftCountdownInHoursOrMinutes()
    {
        scene.Banners.HandleGiftReceived();
        Assert.Equal("FREE GIFT IN 1h 20m", scene.Banners.GiftTimeText.text);
        // The hour form must also fit within 300 units of width.
        Assert.True(scene.Banners.GiftTimeText.preferredWidth <= 300);

        // Moving the last gift 159.5 minutes back leaves a short wait, which the test expects in
        // the minute form rather than hours and minutes.
        PDSaveManager.dateLastFreeGift = UnbiasedTime.Instance.Now().AddMinutes(-159.5);
        scene.Banners.HandleGiftReceived();
        Assert.Equal("FREE GIFT IN 20 min", scene.Banners.GiftTimeText.text);
    }

    [Fact]
    public void Banners_EnablingHidesAnAdTrackOnceAdsAreGone()
    {
        // Setting CurrentTrack1 by hand and toggling the object off and on runs the enable path
        // while ads are unavailable, and that path must hide the earn-coins banner.
        scene.Banners.ShowTrackEarnCoins();
        scene.Banners.CurrentTrack1 = BannerSystem.TRACK_TYPE.EARN_COINS;
        scene.Banners.gameObject.SetActive(false);
        Advertisement.videoReady = false;
        scene.Banners.gameObject.SetActive(true);

        Assert.False(scene.Banners.BannerTopEarnCoins.activeSelf);
    }

    [Fact]
    public void Banners_WonMissionWaitsToBeCollected()
    {
        // Progress equal to goal is the won case, so the banner must show it as collectable, with
        // the enabled button and the cross line.
        MissionManager.Instance.WonMission = new Mission() { description = "Dodge", progress = 20, goal = 20 };
        scene.Banners.HandleMissionReceived();

        Assert.Equal(BannerSystem.TRACK_TYPE.MISSION, scene.Banners.CurrentTrack2);
        Assert.Equal("Dodge 20/20", scene.Banners.MissionText.text);
        Assert.True(scene.Banners.MissionButtonEnabled.activeSelf);
        Assert.False(scene.Banners.MissionButtonDisabled.activeSelf);
        Assert.True(scene.Banners.MissionCrossLine.activeSelf);
    }

    [Fact]
    public void EarnCoins_OtherSlotOrFailedVideoGivesNothing()
    {
        // A successful video for another slot and a failed earn-coins video must both leave coins
        // at 500 and EarnCoinsUsed unset.
        EventManager.TriggerEvent("VideoAdCompleted", new PDVideoAdEvent() { eventCall = "CONTINUE", success = true });
        EventManager.TriggerEvent("VideoAdCompleted", new PDVideoAdEvent() { eventCall = "EARN_COINS", success = false });

        Assert.False(scene.Banners.EarnCoinsUsed);
        Assert.Equal(500, PDSaveManager.Coins);
    }

    [Fact]
    public void Friends_WindowOfFiveFollowsThePlayer()
    {
        scene.Friends.gameObject.SetActive(true);
        scene.Friends.Connect();
        scene.Run(0.3f);

        // A JUMPER time of 5 puts the player first, so the window shows the player and the next
        // four. At 200 the player is last and the window shows the four before them.
        PixelDodgeManager.Instance.MapController.TopTimes["JUMPER"] = 5;
        EventManager.TriggerEvent("AWSScoresRetrieved", new GameEventArg());
        Assert.Equal(new[] { "Sam Rivers 5", "Alexandrina Smith 20", "Bo Montgome 35", "Maximilianoferna 60", "Eve Park 80" }, Boxes(scene.Friends));

        PixelDodgeManager.Instance.MapController.TopTimes["JUMPER"] = 200;
        EventManager.TriggerEvent("AWSScoresRetrieved", new GameEventArg());
        Assert.Equal(new[] { "Maximilianoferna 60", "Eve Park 80", "Lu Chen 95", "Ann Lee 110", "Sam Rivers 200" }, Boxes(scene.Friends));

        // With no profile the player's own entry is dropped, which leaves four boxes.
        FacebookController.Instance.MyProfile = null;
        EventManager.TriggerEvent("AWSScoresRetrieved", new GameEventArg());
        Assert.Equal(new[] { "Maximilianoferna 60", "Eve Park 80", "Lu Chen 95", "Ann Lee 110" }, Boxes(scene.Friends));
    }

    [Fact]
    public void Store_ApprovedPurchasesAddCoinsOrUnlock()
    {
        scene.Run(0.05f);
        UnityPurchasing.purchasesApproved = true;

        // COIN_PACK_2 must raise coins from 500 to 1500, save them, and record 1000 as purchased.
        scene.Store.BuyProductID(PurchaseManager.COIN_PACK_2);
        Assert.Equal(1500, PDSaveManager.Coins);
        Assert.Equal(1500, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1000, PlayerPrefs.GetInt("totalCoinsPurchased"));

        // An unknown product ID must change nothing.
        scene.Store.BuyProductID("coins_pack_9");
        Assert.Equal(1500, PDSaveManager.Coins);

        foreach (CharacterControl.CHARACTERS character in System.Enum.GetValues(typeof(CharacterControl.CHARACTERS)))
        {
            // Checking before each buy proves HasAllCharacters stays false until the last
            // character is bought.
            Assert.False(CharacterControl.Instance.HasAllCharacters());
            scene.Store.BuyProductID(scene.Store.GetCharacterStoreId(character));
        }
        Assert.True(CharacterControl.Instance.HasAllCharacters());
    }

    [Fact]
    public void Store_PriceTagBeforeInitialisingIsTranslatedBuy()
    {
        // Reflection clears the private static store controller, which returns PurchaseManager to
        // its uninitialised state.
        typeof(PurchaseManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        Assert.Equal("BUY", scene.Store.GetPriceTag(PurchaseManager.COIN_PACK_1));
    }

    [Fact]
    public void Share_RefusedPermissionSharesNothing()
    {
        scene.Share.StartCoroutine(scene.Share.TakeDeathScreenshot("45", 2));
        scene.Run(0.6f);
        // Permission is refused after the screenshot is taken, so nothing may be shared even 10.5
        // seconds later.
        UniAndroidPermission.allow = false;
        scene.Share.ShareGameplayScreenshot();
        scene.Run(10.5f);

        Assert.Empty(CoreServices.Instance.Share.shared);
    }

    [Fact]
    public void Swipe_ShortSlowCancelledOrAfterGameOverMovesNothing()
    {
        EndlessDodge.Instance.RestartGame();
        // Swipes that are too short or too slow, a cancelled touch and a swipe after game over
        // must all leave the player at 2,2.
        scene.Swipe(0.05f, new Vector2(100, 100), new Vector2(110, 100), new Vector2(118, 100));
        scene.Swipe(0.35f, new Vector2(100, 100), new Vector2(110, 100), new Vector2(160, 100));

        scene.Touch(TouchPhase.Began, new Vector2(100, 100), 0.05f);
        scene.Touch(TouchPhase.Canceled, new Vector2(100, 100), 0.05f);
        scene.Touch(TouchPhase.Moved, new Vector2(160, 100), 0.05f);

        EndlessDodge.Instance.isGameOver = true;
        scene.Swipe(0.05f, new Vector2(100, 100), new Vector2(160, 100));

        Assert.Equal(2, EndlessDodge.Instance.PlayerX);
        Assert.Equal(2, EndlessDodge.Instance.PlayerY);
    }
}
