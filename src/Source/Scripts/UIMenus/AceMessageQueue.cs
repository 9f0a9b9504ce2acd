using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Messages shown one after another on the text items of a GameObject (the in-game announcement), each
/// for a number of seconds (game time). ActivateText shows a text at once on one of the text items,
/// in a colour, for its own time.
/// </summary>
public class AceMessageQueue
{
    private float               m_DisplayLength;
    private AceMenuItemText[]   m_TextItems;
    private Queue<string>       m_Messages = new Queue<string>();
    private int                 m_nShowId = 0;       // a new id ends the showing under way
    private bool                m_bShowing = false;
    private float               m_fShowEndTime = 0.0f;   // when the text on show is due to go
    private string              m_OnShow = null;         // the message last shown (on show until m_fShowEndTime)
    private MonoBehaviour       m_Runner;                // runs the timing: the menu that holds the text, else the text

    public AceMessageQueue(float displayLength, GameObject textObject)
    {
        m_DisplayLength = displayLength;
        m_TextItems = textObject.GetComponentsInChildren<AceMenuItemText>(true);

        if (m_TextItems.Length == 0)
        {
            Debug.LogError("AceMessageQueue: " + textObject.name + " has no AceMenuItemText");
        }

        for (Transform parent = textObject.transform.parent; parent != null && m_Runner == null; parent = parent.parent)
        {
            m_Runner = parent.GetComponent<AceMenu>();
        }
        if (m_Runner == null && m_TextItems.Length > 0)
        {
            m_Runner = m_TextItems[0];
        }
    }

    /// <summary>
    /// Queues the message; clearQueue drops the waiting messages and the one on show first.
    /// </summary>
    public void AddMessage(string text, bool clearQueue)
    {
        if (clearQueue)
        {
            m_Messages.Clear();
            m_OnShow = null;
            m_nShowId++;
            m_bShowing = false;
            ClearTexts();
        }

        if (!string.IsNullOrEmpty(text))
        {
            m_Messages.Enqueue(text);
        }

        // switching the menu off stops its coroutine: a show that is overdue has stopped
        if (m_bShowing && Time.time > m_fShowEndTime)
        {
            m_nShowId++;
            m_bShowing = false;
        }

        if (!m_bShowing && m_Messages.Count > 0)
        {
            m_bShowing = true;
            StartShowing(ShowMessages(m_nShowId));
        }
    }

    /// <summary>
    /// Shows the text on the text item of that index for the seconds given, in place of any message.
    /// </summary>
    public void ActivateText(int index, string text, Color color, float duration)
    {
        if (index < 0 || index >= m_TextItems.Length)
        {
            Debug.LogError("AceMessageQueue: no text item " + index);
            return;
        }

        // a message cut short shows again after the text
        if (m_OnShow != null && Time.time < m_fShowEndTime)
        {
            List<string> messages = new List<string>(m_Messages);
            messages.Insert(0, m_OnShow);
            m_Messages = new Queue<string>(messages);
        }
        m_OnShow = null;
        ClearTexts();

        m_nShowId++;
        m_bShowing = true;
        m_fShowEndTime = Time.time + duration;
        SetText(index, text, color);
        StartShowing(ClearAfter(index, duration, m_nShowId));
    }

    private IEnumerator ShowMessages(int showId)
    {
        while (m_Messages.Count > 0 && showId == m_nShowId)
        {
            m_OnShow = m_Messages.Dequeue();
            SetText(0, m_OnShow, Color.white);
            m_fShowEndTime = Time.time + m_DisplayLength;

            yield return new WaitForSeconds(m_DisplayLength);
        }

        if (showId == m_nShowId)
        {
            SetText(0, string.Empty, Color.white);
            m_bShowing = false;
        }
    }

    private IEnumerator ClearAfter(int index, float duration, int showId)
    {
        yield return new WaitForSeconds(duration);

        if (showId == m_nShowId)
        {
            SetText(index, string.Empty, Color.white);
            m_bShowing = false;

            // the messages that came meanwhile
            if (m_Messages.Count > 0)
            {
                m_bShowing = true;
                StartShowing(ShowMessages(m_nShowId));
            }
        }
    }

    private void ClearTexts()
    {
        for (int i = 0; i < m_TextItems.Length; i++)
        {
            SetText(i, string.Empty, Color.white);
        }
    }

    private void SetText(int index, string text, Color color)
    {
        if (index < m_TextItems.Length)
        {
            m_TextItems[index].Text = text;
            m_TextItems[index].SpriteText.color = color;
        }
    }

    /// <summary>
    /// The queue isn't a script: its timing runs as a coroutine of the menu that holds the text (else of its
    /// first text item), so that a text switched off meanwhile still goes after its time. The text is
    /// switched on to show it (the level switches the announcement off when the waves start).
    /// </summary>
    private void StartShowing(IEnumerator routine)
    {
        if (m_TextItems.Length > 0)
        {
            m_TextItems[0].gameObject.SetActive(true);
        }

        if (m_Runner != null && m_Runner.gameObject.activeInHierarchy)
        {
            m_Runner.StartCoroutine(routine);
        }
        else
        {
            // can't time it now; the waiting messages show with the next one added
            m_bShowing = false;
        }
    }
}
