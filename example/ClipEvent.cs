// The host's part: an event on a model's looping clip (the art, not in this repository), as Unity fires it:
// while the clip plays at its Animator's speed, the event's message goes to the object once a loop.
using UnityEngine;

public class ClipEvent : MonoBehaviour
{
    public string m_FunctionName;
    public float m_ClipLength = 1.0f;

    float m_Time;

    void Update()
    {
        m_Time += Time.deltaTime * GetComponent<Animator>().speed;
        if (m_Time < m_ClipLength) return;
        m_Time -= m_ClipLength;
        SendMessage(m_FunctionName);
    }
}
