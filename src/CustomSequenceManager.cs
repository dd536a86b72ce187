using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the tutorial sequences placed in the loaded scenes, one at a time. A sequence counts as
/// done once its Id is stored as a meta event, so progress is kept on the server.
/// </summary>
public class CustomSequenceManager : Singleton<CustomSequenceManager>
{
    public enum CustomSequenceEvent
    {
        TE_IntoSetting
    }

    private CustomMetaEventHandler metaEvents;
    private readonly List<CustomSequence> registered = new List<CustomSequence>();
    private CustomSequence activeSequence;

    /// <summary>
    /// Events that arrive before this are dropped.
    /// </summary>
    public void Initialize(CustomMetaEventHandler metaEventsHandler)
    {
        metaEvents = metaEventsHandler;
        RegisterSceneSequences();
    }

    /// <summary>
    /// Scene order decides which of several ready sequences runs first.
    /// </summary>
    private void RegisterSceneSequences()
    {
        registered.RemoveAll(s => s == null);
        foreach (CustomSequence seq in UnityEngine.Object.FindObjectsOfType<CustomSequence>())
        {
            if (seq == activeSequence || registered.Contains(seq) || !seq.ShouldBeRegistered(this))
            {
                continue;
            }
            registered.Add(seq);
            if (activeSequence != null)
            {
                activeSequence.RefreshSequenceFromNewlyRegisteredSequence(seq);
            }
        }
    }

    public void CustomSequenceEventOccurred(string eventName)
    {
        if (metaEvents == null)
        {
            return;
        }
        RegisterSceneSequences();
        if (activeSequence != null)
        {
            activeSequence.CustomEventOccurredWhileActive(eventName);
        }
        foreach (CustomSequence seq in registered.ToArray())
        {
            if (activeSequence == null && CanStart(seq, eventName))
            {
                registered.Remove(seq);
                activeSequence = seq;
                seq.Activate(eventName);
            }
            else if (seq.NotifyOfTutorialEventsWhenInactive)
            {
                seq.CustomEventOccurredWhileInactive(eventName);
            }
        }
    }

    /// <summary>
    /// A forced sequence also starts on its own event without its prerequisite, once.
    /// </summary>
    private bool CanStart(CustomSequence seq, string eventName)
    {
        return seq.CanActivate(eventName)
            || (seq.ShouldForceActive() && seq.RequiredEventToActivate == eventName && !IsCustomSequenceDone(seq.Id));
    }

    public void CustomSequenceDeactivated()
    {
        activeSequence = null;
    }

    public bool IsCustomSequenceActive()
    {
        return activeSequence != null;
    }

    public bool IsCustomSequenceActive(string id)
    {
        return activeSequence != null && activeSequence.Id == id;
    }

    public bool IsCustomSequenceDone(string id)
    {
        return metaEvents != null && metaEvents.DoesMetaEventExist(id);
    }

    /// <summary>
    /// The callback runs once the server has stored the mark.
    /// </summary>
    public void MarkCustomSequenceDone(string id, Action callback)
    {
        metaEvents.SetMetaEventData(id, 1);
        metaEvents.CommitPendingChanges(callback);
    }
}
