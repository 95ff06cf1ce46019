// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: a plain stand-in that prints that an ad
// was shown. An ad is ready and watched to the end unless a test sets the two static fields otherwise.
namespace UnityEngine.Advertisements
{
    /// <summary>How an ad ended.</summary>
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    /// <summary>Options for showing an ad.</summary>
    public class ShowOptions
    {
        /// <summary>Called with the result when the ad ends</summary>
        public System.Action<ShowResult> resultCallback;
    }

    /// <summary>The ad service.</summary>
    public static class Advertisement
    {
        /// <summary>Whether an ad is ready; only a test sets it</summary>
        public static bool ready = true;
        /// <summary>How the next ads end; only a test sets it</summary>
        public static ShowResult result = ShowResult.Finished;

        /// <summary>Whether an ad can be shown</summary>
        public static bool IsReady()
        {
            return ready;
        }

        /// <summary>Shows an ad and reports how it ended</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            System.Console.WriteLine("Ad shown: " + placementId + ", " + result);
            if (showOptions.resultCallback != null)
            {
                showOptions.resultCallback(result);
            }
        }
    }
}
