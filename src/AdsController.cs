/*
 * Plays rewarded videos. Awake keeps only the first instance as Instance. Every slot id shows the
 * same "rewardedVideo" placement, and AdsAvailable asks whether that placement is ready. When the
 * video ends, "VideoAdCompleted" is raised with the slot's name, and success is true only for a
 * Finished result.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos: shows one for a slot and reports the result as "VideoAdCompleted".
/// </summary>
public class AdsController : MonoBehaviour
{
    public static AdsController Instance;

    const string RewardedPlacement = "rewardedVideo";

    public enum REWARDED_VIDEO_IDS
    {
        EARN_COINS
    }

    public bool AdsAvailable
    {
        get { return Advertisement.IsReady(RewardedPlacement); }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void ShowRewardedVideo(REWARDED_VIDEO_IDS id)
    {
        Advertisement.Show(RewardedPlacement, new ShowOptions
        {
            resultCallback = result => EventManager.TriggerEvent("VideoAdCompleted",
                new PDVideoAdEvent() { eventCall = id.ToString(), success = result == ShowResult.Finished })
        });
    }
}
