// Stand-in for the iOS native plug-in's IOSNativePopUpManager: a message pop-up is printed.
using UnityEngine;

public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message)
    {
        Debug.Log("[iOS pop-up] " + title + ": " + message);
    }
}
