/*
 * Broadcasts game events with an optional payload object to subscribed listeners, then records
 * them in EventCollector; GameEvent.None is dropped before either step.
 */
using UnityEngine;

public class EventController : Singleton<EventController>
{
    public delegate void ReceivedEvent(GameEvent e, object data);

    public event ReceivedEvent EventListeners;

    public void EventOccurred(GameEvent e, object data = null)
    {
        if (e == GameEvent.None)
        {
            return;
        }

        if (EventListeners != null)
        {
            EventListeners(e, data);
        }

        Singleton<EventCollector>.Instance.EventOccurred(e);
    }
    
}
