/*
 * Builds the whole scene in code, one GameObject per script, and fills in the fields the inspector
 * would normally hold. Before any object exists, the constructor seeds Unity's random generator
 * and resets the saved state and the Facebook account. Every object hangs under a root that stays
 * inactive while the objects are wired and is activated at the very end, so the scripts wake with
 * their fields already set. Run, Swipe and Touch then move time forward by stepping the engine
 * frame by frame. Touch and Swipe also set the touches Input reports for those frames. Dispose
 * unloads everything the engine holds.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene made in code: one object per script with the inspector's wiring, and the saved
/// state the game would have loaded. Disposing it unloads the scene.
/// </summary>
public class Scene : IDisposable
{
    /// <summary>
    /// Default parent for every object made without one; it stays inactive until the constructor's
    /// last line.
    /// </summary>
    readonly Transform root;
    public readonly BannerSystem Banners;
    public readonly FacebookBannerTrack Friends;
    public readonly PurchaseManager Store;
    public readonly ShareService Share;
    public readonly ShareServiceStore StoreShare;
    public readonly ShareGameplay ScoreShare;
    public readonly PopupShare Popup;
    public readonly SwipeManager SwipeControls;
    public readonly ForestLava Lava;
    public readonly GameOverUI GameOver;
    public readonly GotObject Pickup;
    public readonly Meteor Meteor;
    public readonly ParticleSystemSorting Particles;
    public readonly ButtonShare ShareButton;
    public readonly ServiceStarter Starter;

    public Scene(int seed = 1)
    {
        // With the same seed, repeated runs draw the same random values.
        UnityEngine.Random.InitState(seed);
        // Runs before any object is made, so every script that wakes later reads this prepared
        // state.
        LoadSavedState();
        root = new GameObject("Scene").transform;
        root.gameObject.SetActive(false);

        var core = Engine.Prefab("CoreServices");
        // The prefab's CoreServices gets a fresh ShareSheet, and Program later reads that sheet's
        // shared list.
        core.AddComponent<CoreServices>().Share = new ShareSheet();
        var ads = Engine.Prefab("AdsController");
        ads.AddComponent<AdsController>();
        Starter = Add<ServiceStarter>("ServiceStarter");
        // The starter only holds the two prefabs here; job 17 copies these same fields into a
        // second starter.
        Starter.PrefabCoreServices = core;
        Starter.PrefabAdsController = ads;

        Add<SoundController>("SoundController").snd_ui_click = new AudioClip() { name = "ui_click" };
        Add<PDGATracker>("PDGATracker");
        Add<MyboxLocaleController>("Locale");
        Add<PlayServices>("PlayServices");
        Add<FacebookController>("FacebookController");
        Add<MissionManager>("MissionManager").CurrentMission = new Mission() { description = "Collect coins", progress = 30, goal = 50 };
        Add<PowerupsController>("PowerupsController").Powerups = new[] { new Powerup() { character = CharacterControl.CHARACTERS.DEFAULT, level = 1, prices = new[] { 100, 300, 600 } } };
        Add<CharacterControl>("CharacterControl").CurrentCharacter = CharacterControl.CHARACTERS.DEFAULT;
        var run = Add<EndlessDodge>("EndlessDodge");
        // isGameOver starts out true, so EndlessDodge.Update leaves the timer at 45 until
        // something clears the flag.
        run.gameStarted = run.isGameOver = run.canContinue = true;
        run.timer = 45;
        var maps = Add<MapController>("MapController");
        maps.CurrentMap = MapController.MAP_NAME.MAP1;
        // GetTopTime returns 50 for endless play (key "JUMPER") and, with CurrentMap set to MAP1,
        // returns 40 for a non-endless UNDEFINED request.
        maps.TopTimes = new Dictionary<string, float>() { { "JUMPER", 50 }, { "MAP1", 40 } };
        var ui = Add<GameUI>("GameUI");
        // RefreshGameoverStars lights star i when the timer is at least StarTimes[i], so star i
        // pairs with the time at the same index.
        ui.GameoverStars = new[] { Obj("Star1", ui.transform), Obj("Star2", ui.transform), Obj("Star3", ui.transform) };
        ui.StarTimes = new[] { 20f, 40f, 60f };
        var manager = Add<PixelDodgeManager>("PixelDodgeManager");
        manager.gameUI = ui;
        manager.MapController = maps;
        manager.CostWinAPrize = 200;

        // Banners must be assigned before any call to Banner, because Banner parents each new
        // banner under Banners.transform.
        Banners = Add<BannerSystem>("BannerPanel");
        var panel = Banners.transform;
        Banners.BannerTopRateUs = Banner("RateUs");
        Banners.BannerTopEarnCoins = Banner("EarnCoins");
        Banners.EarnCoinsText = Label("EarnCoinsText", Banners.BannerTopEarnCoins.transform, 700);
        Banners.EarnCoinsButton = Obj("EarnCoinsButton", Banners.BannerTopEarnCoins.transform);
        Banners.BannerTopContinue = Banner("Continue");
        Banners.BannerMiddleGift = Banner("Gift");
        Banners.BannerMiddleGiftTime = Banner("GiftTime");
        Banners.GiftTimeText = Label("GiftTimeText", Banners.BannerMiddleGiftTime.transform, 300);
        Banners.BannerMiddleMission = Banner("Mission");
        Banners.MissionText = Label("MissionText", Banners.BannerMiddleMission.transform, 600);
        Banners.MissionButtonEnabled = Obj("MissionButtonEnabled", Banners.BannerMiddleMission.transform);
        Banners.MissionButtonDisabled = Obj("MissionButtonDisabled", Banners.BannerMiddleMission.transform);
        Banners.MissionCrossLine = Obj("MissionCrossLine", Banners.BannerMiddleMission.transform);
        Banners.BannerBottomWinAPrice = Banner("WinAPrize");
        Banners.WinAPrizeText = Label("WinAPrizeText", Banners.BannerBottomWinAPrice.transform, 700);
        Banners.BannerBottomUpgrade = Banner("Upgrade");

        // The friends track sits under the banner panel and also fills the Facebook banner slot;
        // it starts inactive until job 4 turns it on.
        Friends = Add<FacebookBannerTrack>("FriendsTrack", panel);
        Banners.BannerBottomFacebook = Friends;
        Friends.gameObject.SetActive(false);
        var background = Obj("Background", Friends.transform);
        // The background object gets a RectTransform and is handed to the TrackAnimator on the
        // friends track.
        background.AddComponent<RectTransform>();
        Friends.gameObject.AddComponent<TrackAnimator>().background = background;
        Friends.ConnectContainer = Obj("Connect", Friends.transform).transform;
        Friends.FriendsContainer = Obj("FriendsList", Friends.transform).transform;
        Friends.FriendBoxes = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // Each box gets its children in a fixed order: Avatar at index 0, Name at 1 and Score
            // at 2.
            var box = Obj("Friend" + i, Friends.FriendsContainer).transform;
            Add<Image>("Avatar", box);
            Label("Name", box, 300);
            Label("Score", box, 200);
            Friends.FriendBoxes[i] = box;
        }
        Friends.Loader = Obj("Loader", Friends.transform).transform;
        Friends.DefaultAvatar = Blank("default_avatar");

        Store = Add<PurchaseManager>("PurchaseManager");
        Share = Add<ShareService>("ShareService");
        Share.gameObject.AddComponent<Animator>();
        Share.MyCamera = Add<Camera>("GameoverCamera", Share.transform);
        // The game-over camera starts inactive.
        Share.MyCamera.gameObject.SetActive(false);
        Share.Scoretext = Label("ScoreText", Share.transform, 300);
        // Three star objects are made here, separate from GameUI's game-over stars.
        Share.ScoreStars = new[] { Obj("Star1", Share.transform).transform, Obj("Star2", Share.transform).transform, Obj("Star3", Share.transform).transform };
        Share.GameoverPhoto = Add<Image>("GameoverPhoto", Share.transform);
        Share.GameoverPhotoDefault = Obj("GameoverPhotoDefault", Share.transform).transform;
        StoreShare = Add<ShareServiceStore>("ShareServiceStore");
        StoreShare.MyCamera = Add<Camera>("StoreCamera", StoreShare.transform);
        StoreShare.Photo = Add<Image>("Photo", StoreShare.transform);
        ScoreShare = Add<ShareGameplay>("ShareGameplay");
        ScoreShare.MyCamera = Add<Camera>("ShareCamera", ScoreShare.transform);
        Popup = Add<PopupShare>("PopupShare");
        Popup.gameObject.AddComponent<Animator>();
        Popup.Screenshot = Add<Image>("Screenshot", Popup.transform);

        SwipeControls = Add<SwipeManager>("SwipeManager");
        Lava = Add<ForestLava>("ForestLava");
        Lava.gameObject.AddComponent<Animator>();
        GameOver = Add<GameOverUI>("GameOverScreen");
        GameOver.gameObject.SetActive(false);
        GameOver.ButtonPlay = Add<Button>("Play", GameOver.transform);
        Pickup = Add<GotObject>("Pickup");
        Pickup.gameObject.AddComponent<SpriteRenderer>();
        Pickup.sprite_coin = Blank("coin");
        Pickup.sprite_heart = Blank("heart");
        Pickup.sprite_star = Blank("star");
        Pickup.sprite_mushroom = Blank("mushroom");
        Pickup.sprite_cold = Blank("cold");
        Pickup.sprite_fire = Blank("fire");
        Pickup.sprite_billete = Blank("billete");
        Meteor = Add<Meteor>("Meteor");
        Meteor.speed = 400;
        Meteor.spawnY = 300;
        // The meteor starts at x 700 on its spawn height of 300 and has a speed of 400.
        Meteor.transform.position = new Vector3(700, 300, 0);
        Particles = Add<ParticleSystemSorting>("Sparks");
        Particles.PSLayerName = "Foreground";
        Particles.PSSortingOrder = 5;
        ShareButton = Add<ButtonShare>("ShareButton");
        Add<Image>("Icon", ShareButton.transform);
        ShareButton.iOSIcon = Blank("ios_share");
        ShareButton.androidIcon = Blank("android_share");

        // Activating the root last lets every script wake only after all the wiring above is done.
        root.gameObject.SetActive(true);
    }

    /// <summary>
    /// What the game would have loaded: the saved progress, the account and the friends' scores.
    /// </summary>
    static void LoadSavedState()
    {
        // Every stored key is cleared first, so nothing saved by an earlier run can leak into this
        // one.
        PlayerPrefs.DeleteAll();
        PDSaveManager.Coins = 500;
        PDSaveManager.totalCoinsPurchased = 0;
        PDSaveManager.giftsAwarded = 3;
        // The last free gift is set 99.5 minutes ago, which is under the 180-minute wait in
        // isGiftAvailable, so the next gift is 80.5 minutes away.
        PDSaveManager.dateLastFreeGift = UnbiasedTime.Instance.Now().AddMinutes(-99.5);
        PDSaveManager.winAPrizeTimesUsedTotal = 1;
        PDSaveManager.isMap3Locked = PDSaveManager.isRated = false;
        PDSaveManager.IsPlayingEndless = true;
        EventTracker.ContinuesPresented = 0;

        // The player starts logged out, while the account and the friends' data are already filled
        // in.
        FB.LogOut();
        FB.account = new FacebookAccount() { id = "100", name = "Sam Rivers" };
        string[] names = { "Alexandrina Smithson", "Bo Montgomeryson", "Maximilianofernando", "Eve Park", "Lu Chen", "Ann Lee" };
        int[] scores = { 20, 35, 60, 80, 95, 110 };
        for (int i = 0; i < names.Length; i++)
        {
            // The friends get ids 201 to 206, and each one's score is stored on the scores server
            // under the endless key "JUMPER".
            FB.account.friends.Add(new FacebookAccount() { id = (201 + i).ToString(), name = names[i] });
            ScoresServer.SetScore((201 + i).ToString(), "JUMPER", scores[i]);
        }
    }

    /// <summary>
    /// Runs the player loop for the given seconds in frames of 0.05 s.
    /// </summary>
    public void Run(float seconds)
    {
        // Subtracting 0.001 before rounding up stops float error from adding a frame: 0.3 / 0.05
        // can land just above 6, yet it still gives 6 frames rather than 7.
        for (int frame = 0; frame < Math.Ceiling(seconds / 0.05f - 0.001f); frame++)
        {
            Engine.Step(0.05f);
        }
    }

    /// <summary>
    /// A swipe: the finger goes down at from, is at each next point one frame later, then lifts.
    /// </summary>
    public void Swipe(float frame, Vector2 from, params Vector2[] moves)
    {
        Touch(TouchPhase.Began, from, frame);
        foreach (var at in moves)
        {
            Touch(TouchPhase.Moved, at, frame);
        }
        // The finger lifts without a frame of its own, so the next step simply sees no touches
        // rather than an Ended phase.
        Input.touches = new Touch[0];
    }

    /// <summary>
    /// One frame of the given length with one finger on the screen.
    /// </summary>
    public void Touch(TouchPhase phase, Vector2 at, float frame)
    {
        // The given touch is the only one Input reports for this single frame of the given length.
        Input.touches = new[] { new Touch() { phase = phase, position = at } };
        Engine.Step(frame);
    }

    public void Dispose()
    {
        Engine.Unload();
    }

    GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        // Objects made without a parent go under the root, so they stay inactive until the root is
        // activated.
        go.transform.SetParent(parent ?? root);
        return go;
    }

    GameObject Banner(string name)
    {
        var banner = Obj(name, Banners.transform);
        banner.SetActive(false);
        return banner;
    }

    T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    Text Label(string name, Transform parent, float maxWidth)
    {
        var text = Add<Text>(name, parent);
        text.fontSize = 40;
        // Each label is 80 high and as wide as its maximum width, and TextFieldSettings is given
        // that same width.
        text.rectTransform.sizeDelta = new Vector2(maxWidth, 80);
        text.gameObject.AddComponent<TextFieldSettings>().MaxWidth = maxWidth;
        return text;
    }

    static Sprite Blank(string name)
    {
        // The 1×1 texture carries the name, which lets sprites be told apart in the printed
        // output.
        return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }
}
