// Stand-in for the Supersonic ad SDK's entry point: init starts the SDK, initRewardedVideo sets up
// rewarded video for an app key and user; the answer arrives on the next frame through SupersonicEvents.
// There are no ads here.
using System.Collections.Generic;

public static class Supersonic
{
    static bool s_bInitialized;

    public static void init()
    {
        s_bInitialized = true;
    }

    public static void initRewardedVideo(string appKey, string userId)
    {
        if (!s_bInitialized)
        {
            SupersonicEvents.Post(delegate() { SupersonicEvents.RaiseRVInitFail("Supersonic.init was not called"); });
            return;
        }
        Dictionary<string, object> info = new Dictionary<string, object>();
        info.Add("appKey", appKey);
        info.Add("userId", userId);
        SupersonicEvents.Post(delegate() { SupersonicEvents.RaiseRVInitSuccess(info); });
    }
}
