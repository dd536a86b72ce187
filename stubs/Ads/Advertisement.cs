// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ever ready, so Show reports Failed at once,
// unless a test sets Advertisement.TestAdsReady; then every ad is ready and is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Test hook: ads are ready and finish when shown.</summary>
        public static bool TestAdsReady { get; set; }

        public static bool IsReady(string placementId)
        {
            return TestAdsReady;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Ad " + placementId + (TestAdsReady ? " watched" : " not ready"));
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(TestAdsReady ? ShowResult.Finished : ShowResult.Failed);
            }
        }
    }
}
