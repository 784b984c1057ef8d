// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is shown; once initialized an ad is always
// ready, and showing one reports ShowResult.Finished (as a watched rewarded ad) on a later frame.
using System;
using StubServices;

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
        private static bool isInitialized;

        /// <summary>Ads shown (each counted when asked for).</summary>
        public static int ShownCount { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static void Show(ShowOptions showOptions = null)
        {
            ShowResult result = ShowResult.Failed;
            if (isInitialized)
            {
                ShownCount++;
                result = ShowResult.Finished;
            }
            if (showOptions != null && showOptions.resultCallback != null)
            {
                var callback = showOptions.resultCallback;
                LaterFrame.Post(() => callback(result));
            }
        }
    }
}
