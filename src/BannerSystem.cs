/*
 * Chooses and shows the three stacked banners of the game-over screen. The top track offers a
 * continue, an earn-coins video or a rate prompt. The middle track shows a free gift, its
 * countdown or a mission. The bottom track shows win a prize, the upgrade store or the Facebook
 * strip. ShowBanners hides everything, makes weighted random choices against save data, ad
 * availability and run state, and records each pick in CurrentTrack1 to CurrentTrack3. It then
 * moves the whole panel up to close gaps left by empty top tracks, while gift and mission handlers
 * later redraw only the middle track.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BannerSystem : MonoBehaviour
{
	public bool giftQuestAwarded;
    /// <summary>
    /// Set when a rewarded earn-coins video succeeds; while true, ShowBanners no longer offers the
    /// earn-coins banner. Nothing in this class clears it.
    /// </summary>
    public bool EarnCoinsUsed;

    /// <summary>
    /// Assigned in Awake by the first instance only; later instances leave it unchanged.
    /// </summary>
    public static BannerSystem Instance;
    #region INNER_VARS

	// TOP TRACK 1 Continue, earn, rate
	public GameObject BannerTopRateUs;
	public GameObject BannerTopEarnCoins;
	public Text EarnCoinsText;
	public GameObject EarnCoinsButton;
	
	public GameObject BannerTopContinue;

	// MIDDLE TRACK 2 Chest, timer
	public GameObject BannerMiddleGift;

	public GameObject BannerMiddleGiftTime;
	public Text GiftTimeText;

    public GameObject BannerMiddleMission;
    public Text MissionText;
    public GameObject MissionButtonEnabled;
    public GameObject MissionButtonDisabled;
    public GameObject MissionCrossLine;

    // BOTTOM TRACK 3 Win a prize, upgrade
    public GameObject BannerBottomWinAPrice;
	public Text WinAPrizeText;
    public GameObject BannerBottomUpgrade;
    public FacebookBannerTrack BannerBottomFacebook;


	/// <summary>
	/// Records which banner each track shows after the last ShowBanners or middle-track refresh;
	/// NONE means the track is empty. OnEnable and the final panel positioning read these values.
	/// </summary>
	public TRACK_TYPE CurrentTrack1 = TRACK_TYPE.NONE;
	public TRACK_TYPE CurrentTrack2 = TRACK_TYPE.NONE;
	public TRACK_TYPE CurrentTrack3 = TRACK_TYPE.NONE;
	/// <summary>
	/// Vertical shift that closes the gap of one empty track; ShowBanners uses twice this value,
	/// 236, when both upper tracks are empty.
	/// </summary>
	private const float MovePositionY = 118.0f;
    /// <summary>
    /// Stays true for 0.3 seconds after a guarded button press, so repeated taps in that window are
    /// ignored.
    /// </summary>
    bool ButtonLock;
    #endregion ENDOF_INNER_VARS


    #region INIT
    void OnEnable()
    {
        // Paired with StopListening in OnDisable, so the handler is registered only while the
        // panel is active.
        EventManager.StartListening("VideoAdCompleted", HandleVideoAdCompleted);

        //if we need the video ads on top corner but they are not available - hide it!
        if (CurrentTrack1 == TRACK_TYPE.CONTINUE || CurrentTrack1 == TRACK_TYPE.EARN_COINS)
        {
            if (!AdsController.Instance.AdsAvailable)
            {
                HideTrack1();
            }
        }
    }
    
    void OnDisable()
    {
        EventManager.StopListening("VideoAdCompleted", HandleVideoAdCompleted);
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void HandleVideoAdCompleted(GameEventArg evt)
    {
        PDVideoAdEvent ev = evt as PDVideoAdEvent;
        // Only a successful earn-coins video counts; other rewarded video ids and failed ads are
        // ignored here.
        if (ev.eventCall == AdsController.REWARDED_VIDEO_IDS.EARN_COINS.ToString() && ev.success)
        {
            EarnCoinsUsed = true;
            PixelDodgeManager.Instance.ShowVideoGift();
        }
    }
    #endregion ENDOF_INIT

    void RemoveButtonLock()
    {
        ButtonLock = false;
    }
    public void ShowVideoEarnCoins()
    {
        if (!ButtonLock)
        {
            ButtonLock = true;
            // The lock lasts 0.3 seconds, longer than the 0.2-second wait before the ad opens, so
            // a second tap in that window cannot queue another ad.
            Invoke("RemoveButtonLock", 0.3f);
            SoundController.Instance.PlayEffect(SoundController.Instance.snd_ui_click, 0.2f);
            Invoke("ShowVideoEarnCoinsDelayed", 0.2f);
        }
    }

    public void ShowVideoEarnCoinsDelayed()
    {
        AdsController.Instance.ShowRewardedVideo(AdsController.REWARDED_VIDEO_IDS.EARN_COINS);
    }

    #region TRACK_1
    public void HideTrack1()
    {
        // Hides all three top banners together, because ShowBanners picks at most one of them per
        // call.
        BannerTopContinue.SetActive(false);
        BannerTopEarnCoins.SetActive(false);
        BannerTopRateUs.SetActive(false);
    }

    public void ShowTrackRateUs()
    {
        BannerTopRateUs.SetActive(true);
        PDGATracker.Instance.SendEvent("UI_Track_RateUs", 1);
    }

    public void ShowTrackContinue()
    {
        if (EndlessDodge.Instance.canContinue)
        {
            // Each time a continue is presented, the count in EventTracker goes up and is saved at
            // once.
            EventTracker.ContinuesPresented ++;
            EventTracker.Save();
            BannerTopContinue.SetActive(true);
            PDGATracker.Instance.SendEvent("UI_Track_Continue", 1);
        }
    }

    public void ShowTrackEarnCoins()
    {
        EarnCoinsButton.SetActive(true);
        EarnCoinsText.text = MyboxLocaleController.Instance.Translate("earn coins");
        // Places the label at a fixed x of -119 with a width of 990, and caps TextFieldSettings at
        // the same width so its fitting matches the resized rectangle.
        EarnCoinsText.rectTransform.position = new Vector3(-119, EarnCoinsText.rectTransform.position.y, EarnCoinsText.rectTransform.position.z);
        EarnCoinsText.rectTransform.sizeDelta = new Vector2(990, EarnCoinsText.rectTransform.rect.height);
        EarnCoinsText.transform.GetComponent<TextFieldSettings>().MaxWidth = 990;
        BannerTopEarnCoins.SetActive(true);
        PDGATracker.Instance.SendEvent("UI_Track_EarnCoin", 1);
    }

	#endregion ENDOF_TRACK_1

	#region TRACK_3
    public void ShowTrackUpgradeStore()
    {
        // Resets the shared bottom-track position and sets its animated background to 1500 by 200,
        // replacing the taller 1500 by 300 layout that the Facebook strip sets when logged in.
        BannerBottomFacebook.transform.position = Vector3.zero;
        RectTransform r = BannerBottomFacebook.transform.GetComponent<TrackAnimator>().background.GetComponent<RectTransform>();
        r.sizeDelta = new Vector2(1500, 200);
        PDGATracker.Instance.SendEvent("UI_Track_Upgrade", 1);
        BannerBottomUpgrade.SetActive(true);
    }
    #endregion ENDOF_TRACK_3

    #region TRACK_2
    public void HideTrack2()
    {
        BannerMiddleMission.SetActive(false);
        BannerMiddleGift.SetActive(false);
        BannerMiddleGiftTime.SetActive(false);
    }
    public void ShowTrackFreeGifts()
    {
        BannerMiddleGift.SetActive(true);
        PDGATracker.Instance.SendEvent("UI_Track_Freegift", 1);
    }

    public void ShowTrackFreeGiftRemaining()
    {
        // Remaining time is the gift interval minus the time since the last gift. With an interval
        // of 240 minutes and 1h 30m elapsed, this gives 2h 30m. Only the Hours and Minutes
        // components are used, taken as absolute values.
        TimeSpan remTimeSpan = TimeSpan.FromMinutes(PixelDodgeManager.Instance.GetNextGiftTime()) - (UnbiasedTime.Instance.Now() - PDSaveManager.dateLastFreeGift);
        int hRem = Mathf.Abs(remTimeSpan.Hours);
        int minRem = Mathf.Abs(remTimeSpan.Minutes);

        string remText = hRem + "h " + minRem + "m";
        // Below one hour only minutes are shown, so a remainder of 0h 45m reads "45 min".
        if (hRem == 0)
        {
            remText = minRem + " min";
        }
        GiftTimeText.text = MyboxLocaleController.Instance.Translate("free gift in") + " " + remText;
        // The text is fitted again after it changes, because translations and hour counts vary its
        // length.
        GiftTimeText.transform.GetComponent<TextFieldSettings>().AdjustText();
        BannerMiddleGiftTime.SetActive(true);
        PDGATracker.Instance.SendEvent("UI_Track_FreegiftRemaining", 1);
    }
    #endregion ENDOF_TRACK_2

	#region TRACK_3
    public void HideTrack3()
    {
        BannerBottomWinAPrice.SetActive(false);
        BannerBottomUpgrade.SetActive(false);
        BannerBottomFacebook.gameObject.SetActive(false);
    }
	public void ShowTrackWinAPrize()
	{
        // Uses the same layout reset as ShowTrackUpgradeStore, because both banners share the
        // bottom track with the Facebook strip.
        BannerBottomFacebook.transform.position = Vector3.zero;
        RectTransform r = BannerBottomFacebook.transform.GetComponent<TrackAnimator>().background.GetComponent<RectTransform>();
        r.sizeDelta = new Vector2(1500, 200);
        BannerBottomWinAPrice.SetActive(true);
		WinAPrizeText.text = MyboxLocaleController.Instance.Translate("win a prize");
		WinAPrizeText.gameObject.SetActive(true);
        PDGATracker.Instance.SendEvent("UI_Track_WinPrize", 1);
    }

    #endregion ENDOF_TRACK_3

    /// <summary>
    /// Resets every track to NONE and hides everything, so no banner from an earlier call stays on
    /// screen. It then fills tracks 1 to 3 in order and positions the panel from the results.
    /// </summary>
    public void ShowBanners()
    {

        CurrentTrack1 = TRACK_TYPE.NONE;
        CurrentTrack2 = TRACK_TYPE.NONE;
        CurrentTrack3 = TRACK_TYPE.NONE;

        HideBanners();

        // Random.Range with ints returns 0 to 99, so values of 20 and up give an 80% chance that
        // track 1 is filled at all.
        bool contAllowed = UnityEngine.Random.Range(0, 100) >= 20;

        // Before the first gift is awarded, track 1 always stays empty, and track 2 below always
        // shows the free gift.
        if (PDSaveManager.giftsAwarded == 0)
        {
            contAllowed = false;
        }
        //Track 1 - Continue / Earn Coins / Rate Us
        if (contAllowed)
        {
            // A continue is guaranteed once the run reaches 70% of the best time, provided ads and
            // a continue are available. With a best of 100 seconds, a run of 70 seconds or more
            // qualifies.
            float maxTime = PixelDodgeManager.Instance.MapController.GetTopTime(MapController.MAP_NAME.UNDEFINED, false) * 0.7f;
            if (EndlessDodge.Instance.timer >= maxTime && AdsController.Instance.AdsAvailable && EndlessDodge.Instance.canContinue) //prequisites for continue
            {
                CurrentTrack1 = TRACK_TYPE.CONTINUE;
                ShowTrackContinue();
            }
            else if (AdsController.Instance.AdsAvailable)
            {
                // Half of the rolls offer a continue if one is allowed. The rest make a fresh
                // roll: in 25% of cases rate-us is tried, only once map 3 is unlocked and the game
                // is unrated, with earn coins as the fallback; the other 75% go straight to earn
                // coins. Earn coins is skipped once used, which leaves track 1 empty.
                int vRand = UnityEngine.Random.Range(0, 100);
                //Show continue...
                if (vRand < 50 && EndlessDodge.Instance.canContinue)
                {
                    ShowTrackContinue();
                    CurrentTrack1 = TRACK_TYPE.CONTINUE;
                }
                else if (UnityEngine.Random.Range(0, 100) < 25)
                {
                    if (!PDSaveManager.isMap3Locked && !PDSaveManager.isRated) //track for rate us
                    {
                        ShowTrackRateUs();
                        CurrentTrack1 = TRACK_TYPE.RATEUS;
                    }
                    else if (!EarnCoinsUsed)
                    {
                        ShowTrackEarnCoins();
                        CurrentTrack1 = TRACK_TYPE.EARN_COINS;
                    }
                }
                else if (!EarnCoinsUsed)
                {
                    ShowTrackEarnCoins();
                    CurrentTrack1 = TRACK_TYPE.EARN_COINS;
                }
            }
            else if (!PDSaveManager.isMap3Locked && !PDSaveManager.isRated)
            {
                // Without ads, rate-us is the only banner that can fill track 1.
                ShowTrackRateUs();
                CurrentTrack1 = TRACK_TYPE.RATEUS;
            }
        }

        //Track 2 - The gifts
        bool giftAllowed = UnityEngine.Random.Range(0, 100) >= 20;
        // This roll is made on every call, even when the gift branch below does not use it.
        int vRandTrack = UnityEngine.Random.Range(0, 100);
        // An available gift, or a player who has never received one, always gets the free-gift
        // banner, whatever the rolls.
        bool giftAvailable = PixelDodgeManager.Instance.isGiftAvailable() || PDSaveManager.giftsAwarded == 0;
        if (giftAvailable)
        {
            ShowTrackFreeGifts();
            CurrentTrack2 = TRACK_TYPE.FREE_GIFT;
        }
        else if (giftAllowed)
        {
            // 70% of rolls try a mission and fall back to the countdown when no mission can be
            // shown; the rest show the countdown.
            if (vRandTrack < 70)
            {
                if (MissionManager.Instance.IsMissionAvailableToShow())
                {
                    ShowMissionTrack();
                    CurrentTrack2 = TRACK_TYPE.MISSION;
                }
                else
                {
                    ShowTrackFreeGiftRemaining();
                    CurrentTrack2 = TRACK_TYPE.FREE_GIFT;
                }
            }
            else
            {
                ShowTrackFreeGiftRemaining();
                CurrentTrack2 = TRACK_TYPE.FREE_GIFT;
            }
        }

        //Track 3 - Win a prize / Upgrade / Facebook
        if (PDSaveManager.winAPrizeTimesUsedTotal == 0 && PDSaveManager.Coins >= PixelDodgeManager.Instance.CostWinAPrize)
        {
            // Until win a prize has been used once, it is always offered when the player can
            // afford it.
            ShowTrackWinAPrize();
            CurrentTrack3 = TRACK_TYPE.WIN_A_PRIZE;
        }
        else
        {
            // When win a prize is not forced, track 3 is filled in only 80% of calls.
            bool storeAllowed = UnityEngine.Random.Range(0, 100) >= 20;
            if (storeAllowed)
            {
                if (PDSaveManager.Coins >= PixelDodgeManager.Instance.CostWinAPrize && PowerupsController.Instance.CanPurchaseAnyPowerupForCurrentCharacter())
                {
                    // When both win a prize and an upgrade are affordable, a roll of 0 to 50 (51
                    // values) shows upgrade. A roll of 51 to 80 shows win a prize unless every
                    // character is owned, and 81 to 99 shows Facebook if it can show. A failed
                    // condition leaves track 3 empty.
                    int vRandFB = UnityEngine.Random.Range(0, 100);
                    if (vRandFB <= 50)
                    {
                        CurrentTrack3 = TRACK_TYPE.UPGRADE;
                        ShowTrackUpgradeStore();
                    }
                    else if (vRandFB <= 80)
                    {
                        if(!CharacterControl.Instance.HasAllCharacters())
                        {
                            ShowTrackWinAPrize();
                            CurrentTrack3 = TRACK_TYPE.WIN_A_PRIZE;
                        }
                    }
                    else if(BannerBottomFacebook.CanShow())
                    {
                        ShowTrackFacebook();
                        CurrentTrack3 = TRACK_TYPE.FACEBOOK;
                    }
                }
                else if (PDSaveManager.Coins >= PixelDodgeManager.Instance.CostWinAPrize)
                {
                    // When the prize is affordable but no powerup can be bought, 0 to 50 tries win
                    // a prize and the rest try Facebook.
                    int vRandRight = UnityEngine.Random.Range(0, 100);
                    if (vRandRight <= 50)
                    {
                        if(!CharacterControl.Instance.HasAllCharacters())
                        {
                            ShowTrackWinAPrize();
                            CurrentTrack3 = TRACK_TYPE.WIN_A_PRIZE;
                        }
                    }
                    else if(BannerBottomFacebook.CanShow())
                    {
                        ShowTrackFacebook();
                        CurrentTrack3 = TRACK_TYPE.FACEBOOK;
                    }
                }
                else if (PowerupsController.Instance.CanPurchaseAnyPowerupForCurrentCharacter())
                {
                    // When only powerups can be bought, 0 to 80 shows upgrade and the rest try
                    // Facebook.
                    int vRandLeft = UnityEngine.Random.Range(0, 100);
                    if (vRandLeft <= 80)
                    {
                        CurrentTrack3 = TRACK_TYPE.UPGRADE;
                        ShowTrackUpgradeStore();
                    }
                    else if(BannerBottomFacebook.CanShow())
                    {
                        ShowTrackFacebook();
                        CurrentTrack3 = TRACK_TYPE.FACEBOOK;
                    }
                }
                else if(BannerBottomFacebook.CanShow())
                {
                    ShowTrackFacebook();
                    CurrentTrack3 = TRACK_TYPE.FACEBOOK;
                }
            }
        }
        // An empty top track moves the panel up by 118. When the middle track is empty too, it
        // moves up by 236. Otherwise the panel stays at the origin.
        if (CurrentTrack1 == TRACK_TYPE.NONE)
        {
            if (CurrentTrack2 == TRACK_TYPE.NONE)
            {
                transform.position = new Vector3(0, 236, 0);
            }
            else
            {
                transform.position = new Vector3(0, MovePositionY, 0);
            }
        }
        else
        {
            transform.position = Vector3.zero;
        }
    }
    private void ShowTrackFacebook()
    {
        PDGATracker.Instance.SendEvent("UI_Track_Facebook", 1);
        BannerBottomFacebook.gameObject.SetActive(true);
    }
    /// <summary>
    /// After a gift is collected, the middle track switches to the countdown for the next gift.
    /// </summary>
    public void HandleGiftReceived()
    {
        HideTrack2();
        ShowTrackFreeGiftRemaining();
        CurrentTrack2 = TRACK_TYPE.FREE_GIFT;
    }
    /// <summary>
    /// After a mission reward, the next mission is shown if one is available; otherwise the gift
    /// countdown is shown.
    /// </summary>
    public void HandleMissionReceived()
    {
        HideTrack2();
        if (MissionManager.Instance.IsMissionAvailableToShow())
        {
            ShowMissionTrack();
            CurrentTrack2 = TRACK_TYPE.MISSION;
        }
        else
        {
            ShowTrackFreeGiftRemaining();
            CurrentTrack2 = TRACK_TYPE.FREE_GIFT;
        }
    }
    public void ShowMissionTrack()
    {
        // A mission waiting to be collected shows the won mission with the enabled button and the
        // cross line. Otherwise the current mission is shown with the disabled button.
        if (MissionManager.Instance.IsMissionToCollect())
        {
            MissionText.text = MissionManager.Instance.WonMission.GetStatusText();
            MissionText.GetComponent<TextFieldSettings>().AdjustText();
            MissionButtonEnabled.SetActive(true);
            MissionButtonDisabled.SetActive(false);
            MissionCrossLine.SetActive(true);
        }
        else
        {
            MissionText.text = MissionManager.Instance.CurrentMission.GetStatusText();
            MissionText.GetComponent<TextFieldSettings>().AdjustText();
            MissionButtonEnabled.SetActive(false);
            MissionCrossLine.SetActive(false);
            MissionButtonDisabled.SetActive(true);
        }
        BannerMiddleMission.SetActive(true);
        PDGATracker.Instance.SendEvent("UI_Track_Mission", 1);
    }
    public void HideBanners()
    {
        HideTrack1();
        HideTrack2();
        HideTrack3();
    }

    /// <summary>
    /// Clears only giftQuestAwarded; the track selections and EarnCoinsUsed are left unchanged.
    /// </summary>
    public void ResetBanners()
    {
		giftQuestAwarded = false;
    }


    public void GoToStore()
    {
        if (!ButtonLock)
        {
            ButtonLock = true;
            Invoke("RemoveButtonLock", 0.3f);

            SoundController.Instance.PlayEffect(SoundController.Instance.snd_ui_click, 0.2f);
            // Like the earn-coins button, the store button plays the click sound first and acts
            // 0.2 seconds later under the same shared lock.
            Invoke("GoToStoreDelayed", 0.2f);
            PDGATracker.Instance.SendEvent("UI_Track_Store_Pressed", 1);
        }
    }
    public void GoToStoreDelayed()
    {
        CoreServices.Instance.OpenStoreOnStartMainMenu = true;
        EndlessDodge.Instance.RestartGame();
    }

    /// <summary>
    /// One value per banner across all three tracks; NONE marks a track with nothing shown.
    /// </summary>
    public enum TRACK_TYPE
    {
        NONE,
        CONTINUE,
        EARN_COINS,
        RATEUS,
        FREE_GIFT,
        MISSION,
		WIN_A_PRIZE,
        FACEBOOK,
        UPGRADE
    };

}
