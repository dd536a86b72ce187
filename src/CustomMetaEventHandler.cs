using System;
using System.Collections.Generic;
using GeminiMiniJSON;

/// <summary>
/// Stores named integer counters and remembers which were changed so only those are sent to the
/// server.
/// </summary>
public class CustomMetaEventHandler
{
    private Dictionary<string, int> metaEvents = new Dictionary<string, int>();

    // Server communication for meta requests when user chooses to save
    private Dictionary<string, int> changesToCommit = new Dictionary<string, int>();

    // Constructor
    public CustomMetaEventHandler()
    {
    }


    public void SetData(Dictionary<string, int> data)
    {
        // Replaces the map by reference without touching pending changes, so uncommitted edits
        // remain queued.
        metaEvents = data;
    }


    public void SetMetaEventData(string id, int number)
    {
        metaEvents[id]       = number;
        // The latest value per id wins; setting one id twice sends only the last number.
        changesToCommit[id] = number;
    }

    // For server communication
    public void CommitPendingChanges(Action callback = null)
    {
        // With nothing pending, no request is made and the callback is never invoked.
        if (changesToCommit.Count == 0)
        {
            return;
        }
        var sent = new Dictionary<string, int>(changesToCommit);
        Singleton<GameController>.Instance.ServerHandler.SetCustomIds(sent, () =>
        {
            // Pending changes are cleared only once the server call reports back; an edit made in
            // the meantime stays pending.
            foreach (KeyValuePair<string, int> pair in sent)
                if (changesToCommit.ContainsKey(pair.Key) && changesToCommit[pair.Key] == pair.Value)
                    changesToCommit.Remove(pair.Key);
            if (callback != null)
                callback();
        });
    }

    // Gets data for a meta event
    // Returns 0 if it does not exist
    public int GetMetaEventData(string id)
    {
        return DoesMetaEventExist(id) ? metaEvents[id] : 0;
    }

    public bool DoesMetaEventExist(string s)
    {
        return metaEvents.ContainsKey(s);
    }

    public int GetMetaEventCount()
    {
        return metaEvents.Count;
    }

    public void ClearChangesToCommit()
    {
        changesToCommit.Clear();
    }

    public Dictionary<string, int> GetMetaEvents()
    {
        return metaEvents;
    }
}
