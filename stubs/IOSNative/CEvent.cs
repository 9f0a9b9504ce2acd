// Stand-in for the iOS native plug-in's CEvent: the event that an EventDispatcher hands to its listeners,
// with the event's data and the dispatcher that sent it.
public class CEvent
{
    public object data;
    public EventDispatcher dispatcher;

    public CEvent(object eventData, EventDispatcher eventDispatcher)
    {
        data = eventData;
        dispatcher = eventDispatcher;
    }
}
