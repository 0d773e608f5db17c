// Stand-in for Unity Ads (UnityEngine.Advertisements): always initialized, and ready unless a test
// has called NoAdReadyNextForTest(); showing a placement prints it and reports the ad as watched to
// the end (ShowResult.Finished) at once.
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
        public static bool isInitialized => true;

        public static bool IsReady()
        {
            return true;
        }

        private static bool _notReadyNext;

        static Advertisement()
        {
            EngineHost.Resetting += () => _notReadyNext = false;
        }

        /// <summary>For tests only: the next readiness check (one only) answers false, as with no ad loaded.</summary>
        public static void NoAdReadyNextForTest()
        {
            _notReadyNext = true;
        }

        public static bool IsReady(string placementId)
        {
            var ready = !_notReadyNext;
            _notReadyNext = false;
            return ready;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[Ads] showing placement " + placementId);
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
