// Stand-in for Unity Ads (UnityEngine.Advertisements), the ad service: a rewarded video is ready and,
// shown, reports that it finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Whether the ad network has a video to give; a test may take it away.</summary>
        internal static bool videoReady = true;

        public static bool IsReady(string placementId) => videoReady;

        public static void Show(string placementId, ShowOptions options) =>
            options.resultCallback(videoReady ? ShowResult.Finished : ShowResult.Failed);
    }
}
