// Stand-in for the iOS native plug-in's IOSRateUsPopUp: the "rate us" pop-up is printed with its buttons.
// There is no store here to rate in, so it answers "remind me later": on the next frame it dispatches
// "complete" with that button's title.
using UnityEngine;

public class IOSRateUsPopUp : EventDispatcher
{
    string m_Remind;

    public static IOSRateUsPopUp Create(string title, string message, string rate, string remind, string declined)
    {
        IOSRateUsPopUp popUp = new IOSRateUsPopUp();
        popUp.m_Remind = remind;

        Debug.Log("[iOS rate pop-up] " + title + ": " + message + " [" + rate + "] [" + remind + "] [" + declined + "] -> " + remind);
        IOSNativeCallbacks.Post(popUp.AnswerRemindLater);
        return popUp;
    }

    void AnswerRemindLater()
    {
        dispatch("complete", m_Remind);
    }
}
