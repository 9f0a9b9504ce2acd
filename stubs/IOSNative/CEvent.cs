// Stand-in for the iOS native plug-in's CEvent: the event that an EventDispatcher hands to its listeners,
// with the event's name, its data and the dispatcher that sent it.
public class CEvent
{
    public string name;
    public object data;
    public EventDispatcher dispatcher;

    public CEvent(string eventName, object eventData, EventDispatcher eventDispatcher)
    {
        name = eventName;
        data = eventData;
        dispatcher = eventDispatcher;
    }
}
