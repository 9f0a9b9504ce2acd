// Stand-in for the iOS native plug-in's event dispatcher and its listener types (EventHandlerFunction,
// DataEventHandlerFunction): listeners register under an event name and are called in order when it is
// dispatched; a listener may remove itself while being called.
using System.Collections.Generic;

public delegate void EventHandlerFunction();
public delegate void DataEventHandlerFunction(CEvent e);

public class EventDispatcher
{
    Dictionary<string, List<System.Delegate>> m_Listeners = new Dictionary<string, List<System.Delegate>>();

    public void addEventListener(string eventName, EventHandlerFunction handler)
    {
        AddListener(eventName, handler);
    }

    public void addEventListener(string eventName, DataEventHandlerFunction handler)
    {
        AddListener(eventName, handler);
    }

    public void removeEventListener(string eventName, DataEventHandlerFunction handler)
    {
        List<System.Delegate> list;
        if (m_Listeners.TryGetValue(eventName, out list))
        {
            list.Remove(handler);
        }
    }

    public void dispatch(string eventName, object data)
    {
        List<System.Delegate> list;
        if (!m_Listeners.TryGetValue(eventName, out list))
        {
            return;
        }

        CEvent e = new CEvent(data, this);
        System.Delegate[] handlers = list.ToArray();
        for (int i = 0; i < handlers.Length; i++)
        {
            EventHandlerFunction plain = handlers[i] as EventHandlerFunction;
            if (plain != null)
            {
                plain();
            }
            else
            {
                ((DataEventHandlerFunction)handlers[i])(e);
            }
        }
    }

    void AddListener(string eventName, System.Delegate handler)
    {
        List<System.Delegate> list;
        if (!m_Listeners.TryGetValue(eventName, out list))
        {
            list = new List<System.Delegate>();
            m_Listeners.Add(eventName, list);
        }
        list.Add(handler);
    }
}
