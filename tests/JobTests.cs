/*
 * Runs xUnit checks of the game's jobs against the scene that SceneTest provides, calling the
 * game's entry points directly. Time moves only through scene.Run or single Engine.Step frames, so
 * anything the game schedules with the engine stub's Invoke or coroutines happens only as those
 * frames pass. Results are read back from the game objects and from the recording stubs: the share
 * sheet's list, Tapjoy's event list, the achievements list and in-memory PlayerPrefs.
 */
using System.IO;
using System.Linq;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the game, started where the engine or the game starts it.
/// </summary>
public class JobTests : SceneTest
{
    /// <summary>
    /// IsPng compares this with the first bytes of a shared file.
    /// </summary>
    static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

    /// <summary>
    /// Looked up through CoreServices.Instance on each use, so it always follows whichever
    /// CoreServices holds that field.
    /// </summary>
    ShareSheet Sheet => CoreServices.Instance.Share;

    /// <summary>
    /// Takes the part after " | " as the file path, reads that file from disk (ReadAllBytes throws
    /// if it is missing) and compares its first eight bytes with PngSignature; a shorter file
    /// yields fewer bytes and so gives false. The entry's text must contain no " | " of its own, or
    /// index 1 is not the path.
    /// </summary>
    static bool IsPng(string sharedEntry) =>
        File.ReadAllBytes(sharedEntry.Split(" | ")[1]).Take(8).SequenceEqual(PngSignature);

    [Fact]
    public void Job01_ResultsScreenBanners()
    {
        // The results screen before this one showed the upgrade banner.
        scene.Banners.ShowTrackUpgradeStore();
        // Seed 1 draws 24 (continue allowed), 11 (no gift track), 46, 77 (store allowed), 65 (win a prize).
        scene.Banners.ShowBanners();

        Assert.Equal(BannerSystem.TRACK_TYPE.CONTINUE, scene.Banners.CurrentTrack1);
        Assert.True(scene.Banners.BannerTopContinue.activeSelf);
        // One continue offer is counted, matching the single continue track above.
        Assert.Equal(1, EventTracker.ContinuesPresented);
        Assert.Equal(BannerSystem.TRACK_TYPE.NONE, scene.Banners.CurrentTrack2);
        Assert.Equal(BannerSystem.TRACK_TYPE.WIN_A_PRIZE, scene.Banners.CurrentTrack3);
        Assert.Equal("WIN A PRIZE", scene.Banners.WinAPrizeText.text);
        // ShowBanners must hide the upgrade banner that the earlier call left on.
        Assert.False(scene.Banners.BannerBottomUpgrade.activeSelf);
        Assert.Equal(Vector3.zero, scene.Banners.transform.position);
    }

    [Fact]
    public void Job02_EarnCoinsByVideo()
    {
        // Requested twice on purpose: after both calls, the asserts expect EarnCoinsUsed to be set
        // and 520 coins in all.
        scene.Banners.ShowVideoEarnCoins();
        scene.Banners.ShowVideoEarnCoins();
        // Half a second of frames before the checks, for anything the game schedules.
        scene.Run(0.5f);

        Assert.True(scene.Banners.EarnCoinsUsed);
        Assert.Equal(520, PDSaveManager.Coins);
        // The PlayerPrefs stub lives in memory, so this reads what the game stored under "Coins",
        // which must agree with PDSaveManager.Coins.
        Assert.Equal(520, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void Job03_GoToStoreFromBanner()
    {
        scene.Banners.GoToStore();
        // The second call comes 0.1 s after the first; Assert.Single on the played clips below
        // expects one sound for both calls.
        scene.Run(0.1f);
        scene.Banners.GoToStore();
        scene.Run(0.5f);

        Assert.True(CoreServices.Instance.OpenStoreOnStartMainMenu);
        Assert.False(EndlessDodge.Instance.isGameOver);
        // EndlessDodge.timer must lie between 0.1 and 0.45 after 0.6 s of frames in all.
        Assert.InRange(EndlessDodge.Instance.timer, 0.1f, 0.45f);
        Assert.Single(SoundController.Instance.GetComponent<AudioSource>().played);
    }

    [Fact]
    public void Job04_FriendsLeaderboardBanner()
    {
        // A name longer than the others, so that the expected box text below checks how a long
        // name is shortened.
        Facebook.Unity.FB.account.friends[1].name = "Bartholomewsworth Montgomery";
        scene.Friends.gameObject.SetActive(true);
        // Before Connect, the connect prompt is shown.
        Assert.True(scene.Friends.ConnectContainer.gameObject.activeSelf);

        scene.Friends.Connect();
        // 0.3 s of frames pass after Connect before the leaderboard is read.
        scene.Run(0.3f);

        Assert.False(scene.Friends.ConnectContainer.gameObject.activeSelf);
        // Expected in rising score order, 20 to 80, one entry per friend box.
        Assert.Equal(new[] { "Alexandrina Smith 20", "Bartholomewsworth  35", "Sam Rivers 50", "Maximilianoferna 60", "Eve Park 80" }, Boxes(scene.Friends));
        Assert.Equal("Sam Rivers", scene.Friends.FriendBoxes[2].GetChild(0).GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void Job05_InAppStore()
    {
        scene.Run(0.05f);

        // The purchasing stub gives every product an empty localized price; the tag expected for
        // this pack is "BUY".
        Assert.Equal("BUY", scene.Store.GetPriceTag(PurchaseManager.COIN_PACK_1));
        // Unless purchasesApproved has been set, the billing stub declines this purchase through
        // OnPurchaseFailed, and its restore reports success without replaying anything; the
        // asserts expect 500 coins after both.
        scene.Store.BuyProductID(PurchaseManager.COIN_PACK_1);
        scene.Store.RestorePurchases();
        Assert.Equal(500, PDSaveManager.Coins);
    }

    [Fact]
    public void Job06_GameOverPhotoAndShare()
    {
        // TakeDeathScreenshot is an iterator, so it runs as a coroutine on the engine stub's
        // timers; Run(0.6f) lets its waits elapse.
        scene.Share.StartCoroutine(scene.Share.TakeDeathScreenshot("45", 2));
        scene.Run(0.6f);

        Assert.Equal("45!", scene.Share.Scoretext.text);
        // Two of the three stars are on, matching the star count of 2 passed above.
        Assert.Equal(new[] { true, true, false }, scene.Share.ScoreStars.Select(s => s.gameObject.activeSelf));
        Assert.Equal(new[] { "flash" }, scene.Share.GetComponent<Animator>().triggers);
        Assert.Equal(600, scene.Share.GameoverPhoto.sprite.texture.width);

        scene.Share.ShareGameplayScreenshot();
        Assert.True(IsPng(Sheet.shared.Single()));
        // The string fits the five-field TrackEvent overload, which joins category, name,
        // parameter1, parameter2 and value with " | "; parameter2 is empty here, so two spaces
        // stand between the separators after GAMEPLAY.
        Assert.Equal("share | share_click | GAMEPLAY |  | 0", Tapjoy.trackedEvents.Last());
        int reported = Social.reported.Count;
        // There is no new report after 9.9 s and one after 10.1 s, so the report falls due between
        // those two times.
        scene.Run(9.9f);
        Assert.Equal(reported, Social.reported.Count);
        scene.Run(0.2f);
        // The Social stub records the id, a space and the progress, and 100.0 prints as 100.
        Assert.Equal("achievement_documentalist 100", Social.reported.Last());
    }

    [Fact]
    public void Job07_NewCharacterShare()
    {
        // Empty score text and zero stars for the new-character shot.
        scene.StoreShare.TakeNewCharacterShot("", 0);
        scene.Run(0.05f);
        Assert.Equal(600, scene.StoreShare.Photo.sprite.texture.height);

        scene.StoreShare.ShareScreenshotNewCharacter();
        // The share sheet trims the joined text, so no space comes before the first word, and " |
        // " then separates the text from the file path.
        Assert.StartsWith("Pixel Dodgers! http://game-site.example/play/ | ", Sheet.shared.Single());
        Assert.True(IsPng(Sheet.shared.Single()));
        Assert.Equal("share | share_click | STORE_NEW_CHARACTER |  | 0", Tapjoy.trackedEvents.Last());
    }

    [Fact]
    public void Job08_ScoreShareShot()
    {
        scene.ScoreShare.TakeScoreShareShot("45", 2);
        scene.Run(0.05f);

        Assert.True(IsPng(Sheet.shared.Single()));
        Assert.Contains("/screen_", Sheet.shared.Single());
    }

    [Fact]
    public void Job09_SharePopup()
    {
        bool closed = false;
        // Set by the PopupClosed event, to show when the popup closes.
        EventManager.StartListening("PopupClosed", e => closed = true);
        scene.Share.StartCoroutine(scene.Share.TakeDeathScreenshot("45", 2));
        scene.Run(0.6f);
        var shot = scene.Share.GameoverPhoto.sprite;
        scene.Popup.Show(shot, PopupShare.POPUP_SHARE_TYPE.GOOD_SCORE);
        // Show must put the very sprite it is given, not a copy, on the popup's Screenshot image.
        Assert.Same(shot, scene.Popup.Screenshot.sprite);

        scene.Popup.Share();
        // For GOOD_SCORE the shared file is named PixelDodgersShare1.png.
        Assert.Contains("PixelDodgersShare1.png", Sheet.shared.Single());
        // Not closed straight after Share, but closed within the next 1.05 s of frames.
        Assert.False(closed);
        scene.Run(1.05f);
        Assert.True(closed);
        Assert.Equal(new[] { "show", "hide" }, scene.Popup.GetComponent<Animator>().triggers);

        scene.StoreShare.TakeNewCharacterShot("", 0);
        scene.Run(0.05f);
        scene.Popup.Show(shot, PopupShare.POPUP_SHARE_TYPE.CHARACTER_PURCHASE);
        scene.Popup.Share();
        // For CHARACTER_PURCHASE the shared file is the new-character shot, with "newchar_" in its
        // path.
        Assert.Contains("/newchar_", Sheet.shared.Last());
        // Two clips in all are played for this test's shares.
        Assert.Equal(2, SoundController.Instance.GetComponent<AudioSource>().played.Count);
    }

    [Fact]
    public void Job10_SwipeControls()
    {
        EndlessDodge.Instance.RestartGame();
        // Four touch points 30 px apart move right along y = 100, 90 px in all; the asserts expect
        // PlayerX 3 and PlayerY 2 afterwards.
        scene.Swipe(0.05f, new Vector2(100, 100), new Vector2(130, 100), new Vector2(160, 100), new Vector2(190, 100));

        Assert.Equal(3, EndlessDodge.Instance.PlayerX);
        Assert.Equal(2, EndlessDodge.Instance.PlayerY);
    }

    [Fact]
    public void Job11_ForestLavaPit()
    {
        scene.Lava.OpenPit();
        // Set by hand, so that the close can be seen to clear it.
        EndlessDodge.Instance.IsForestLavaOpen = true;
        scene.Lava.ClosePit();

        // The pit is still open 0.2 s after ClosePit and shut by 0.31 s, so the close takes effect
        // somewhere between those two times.
        Engine.Step(0.2f);
        Assert.True(scene.Lava.IsPitOpen);
        Assert.True(EndlessDodge.Instance.IsForestLavaOpen);
        Engine.Step(0.11f);
        Assert.False(scene.Lava.IsPitOpen);
        Assert.False(EndlessDodge.Instance.IsForestLavaOpen);
        Assert.Equal(new[] { "open", "close" }, scene.Lava.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void Job12_GameOverScreen()
    {
        // Activating the object runs its behaviours' Awake and OnEnable through the engine stub's
        // SetActive; the stars and the focused button are read straight afterwards, with no frame
        // stepped.
        scene.GameOver.gameObject.SetActive(true);

        Assert.Equal(new[] { true, true, false }, PixelDodgeManager.Instance.gameUI.GameoverStars.Select(s => s.activeSelf));
        // Button.Select stores its object in Button.selected, so the play button must have been
        // selected.
        Assert.Same(scene.GameOver.ButtonPlay.gameObject, Button.selected);
    }

    [Fact]
    public void Job13_PickupLooks()
    {
        // Every Make call changes the sprite of this same SpriteRenderer; each assert checks the
        // call just before it.
        var looks = scene.Pickup.GetComponent<SpriteRenderer>();
        scene.Pickup.MakeCoin(false);
        Assert.Same(scene.Pickup.sprite_coin, looks.sprite);
        scene.Pickup.MakeCoin(true);
        Assert.Same(scene.Pickup.sprite_billete, looks.sprite);
        scene.Pickup.MakeHeart();
        Assert.Same(scene.Pickup.sprite_heart, looks.sprite);
        scene.Pickup.MakeMushroom();
        Assert.Same(scene.Pickup.sprite_mushroom, looks.sprite);
        scene.Pickup.MakeStar();
        Assert.Same(scene.Pickup.sprite_star, looks.sprite);
        scene.Pickup.MakeCold();
        Assert.Same(scene.Pickup.sprite_cold, looks.sprite);
        scene.Pickup.MakeFire();
        Assert.Same(scene.Pickup.sprite_fire, looks.sprite);
    }

    [Fact]
    public void Job14_Meteor()
    {
        // Each step is a single frame of 0.25 s, so the two positions are a quarter second apart.
        Engine.Step(0.25f);
        Assert.Equal(new Vector3(800, 200, 0), scene.Meteor.transform.position);
        Engine.Step(0.25f);
        Assert.Equal(new Vector3(-850, 300, 0), scene.Meteor.transform.position);
    }

    [Fact]
    public void Job15_ParticleSorting()
    {
        // One frame, so that the engine stub has called Start before the renderer is read.
        scene.Run(0.05f);

        var renderer = scene.Particles.GetComponent<Renderer>();
        Assert.Equal("Foreground", renderer.sortingLayerName);
        Assert.Equal(5, renderer.sortingOrder);
    }

    [Fact]
    public void Job16_ShareButtonIcon()
    {
        // The engine stub's platform is Windows or Linux, never iPhone, and the icon expected for
        // it is androidIcon.
        scene.Run(0.05f);

        Assert.Same(scene.ShareButton.androidIcon, scene.ShareButton.transform.GetChild(0).GetComponent<Image>().sprite);
    }

    [Fact]
    public void Job17_ServiceStarter()
    {
        var second = new GameObject("SecondStarter");
        // Made inactive before AddComponent, so the engine stub does not wake the starter until
        // its prefab fields have been set.
        second.SetActive(false);
        var starter = second.AddComponent<ServiceStarter>();
        starter.PrefabCoreServices = scene.Starter.PrefabCoreServices;
        starter.PrefabAdsController = scene.Starter.PrefabAdsController;
        // Awake and OnEnable run now; the asserts expect still only one live CoreServices and one
        // live AdsController, so a second starter must add no copies.
        second.SetActive(true);

        Assert.Single(Object.FindObjectsOfType<CoreServices>());
        Assert.Single(Object.FindObjectsOfType<AdsController>());
    }
}
