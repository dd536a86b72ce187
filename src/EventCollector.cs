/*
 * Counts how often each game event has occurred; EventController reports each non-None event here
 * after its listeners run.
 */
using System.Collections.Generic;
using GeminiMiniJSON;

public class EventCollector : Singleton<EventCollector>
{
    protected Dictionary<GameEvent, int> eventsOccurred = new Dictionary<GameEvent, int>(100);
    
    public void EventOccurred(GameEvent e)
    {
        if(!eventsOccurred.ContainsKey(e))
            eventsOccurred[e] = 0;
        eventsOccurred[e]++;
    }

    public int GetEventCount()
    {
        // Returns the number of distinct event types seen, not the total number of occurrences.
        return eventsOccurred.Count;
    }

    public void ClearEvents()
    {
        eventsOccurred.Clear();
    }

    public Dictionary<GameEvent, int> GetOccurredEvents()
    {
        return eventsOccurred;
    }
    
}
