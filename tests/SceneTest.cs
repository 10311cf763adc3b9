using System;
using System.Linq;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The game's state is static (singletons, events, saved progress): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene of example/ and leaves the stand-ins as it found them.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly Scene scene;

    protected SceneTest(int seed = 1)
    {
        scene = new Scene(seed);
    }

    public void Dispose()
    {
        scene.Dispose();
        UnityPurchasing.purchasesApproved = false;
        Advertisement.videoReady = true;
        UniAndroidPermission.allow = true;
    }

    protected static string[] Boxes(FacebookBannerTrack track) =>
        track.FriendBoxes.Where(b => b.gameObject.activeSelf)
            .Select(b => b.GetChild(1).GetComponent<Text>().text + " " + b.GetChild(2).GetComponent<Text>().text).ToArray();

}
