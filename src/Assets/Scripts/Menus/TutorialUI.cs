/*
 * Sends itself to m_Listener as the m_ListenerFunction message, ReadTutorial by default.
 */
using UnityEngine;

public class TutorialUI : MonoBehaviour {
    public TutorialDisplayer.TutorialType m_Type;
    
    public GameObject m_Listener;
    public string m_ListenerFunction = "ReadTutorial";

    void ReadTutorial() {
        m_Listener.SendMessage(m_ListenerFunction, this);
    }
}
