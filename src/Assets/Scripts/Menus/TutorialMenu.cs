/*
 * Shows one of several tutorial objects, chosen by the integer value of TutorialType, and calls
 * the registered callbacks once the player reads it. Display activates the matching object through
 * Show; ReadTutorial, sent by TutorialUI, hides the menu and then fires the callbacks.
 */
using UnityEngine;

public class TutorialMenu : AceMenu {

    public delegate void OnReadTutorial(TutorialDisplayer.TutorialType type);

    private enum Text
    {
        Words
    }

    private enum Buttons
    {
        Ok
    }

    MenuItemButton OkButton { get { return m_Buttons[(int)Buttons.Ok]; } }

    AceMenuItemText Tutorial { get { return m_TextItems[(int)Text.Words]; } }

    public GameObject[]  m_Tutorials;

    GameObject m_CurrentTutorial;

    OnReadTutorial m_Callbacks;

    public void Display(TutorialDisplayer.TutorialType type) {
        Display(type, null);
    }

    public void Display(TutorialDisplayer.TutorialType type, OnReadTutorial cb) {
        int index = (int)type;
        // A type with no entry in m_Tutorials only logs an error, but a given callback is still
        // registered.
        if (index >= 0 && index < m_Tutorials.Length) {
            m_CurrentTutorial = m_Tutorials[index];
            Show();
        }else {
            Debug.LogError("Tutorial type " + type + " isn't setup in the TutorialMenu");
        }

        if (cb != null) {
            m_Callbacks += cb;
        }
    }

    public override void Hide() {
        if (m_CurrentTutorial != null) {
            m_CurrentTutorial.SetActive(false);
        }

        base.Hide();
    }

    public override void Show() {
        if(m_CurrentTutorial != null) {
            m_CurrentTutorial.SetActive(true);
        }

        base.Show();
    }

    void ReadTutorial(TutorialUI tutorial) {
        Hide();

        if (m_Callbacks != null) {
            // The callbacks are cleared before the call, so each registration fires at most once
            // and a callback that calls Display again registers anew.
            OnReadTutorial del = m_Callbacks;
            m_Callbacks = null;
            del(tutorial.m_Type);
        }
    }
}
