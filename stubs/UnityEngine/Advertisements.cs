// Stand-in for Unity Ads (UnityEngine.Advertisements): supported and ready once initialized; Show
// reports each ad as Finished to the result callback at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed = 0,
        Skipped = 1,
        Finished = 2
    }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool s_Initialized;

        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get { return s_Initialized; } }
        public static bool allowPrecache;

        public static void Initialize(string appId, bool testMode)
        {
            s_Initialized = true;
        }

        public static bool isReady(string zoneId)
        {
            return s_Initialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("Advertisement.Show " + zoneId + ": Finished");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}
