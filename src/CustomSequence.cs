/*
 * Base class for scripted sequences that a CustomSequenceManager registers and activates. The
 * manager first calls ShouldBeRegistered, which stores the manager in mngr. CanActivate and
 * Deactive both use mngr, so they depend on that call having happened first. A subclass drives its
 * steps through a hand-run enumerator: StartCustomSequenceCoroutine runs it to its first yield,
 * and each AdvanceActiveCustomSequenceCoroutine call runs it on to the next yield. Helper
 * coroutines such as WaitForUISequence call that advance method after a delay.
 */
using UnityEngine;
using System.Collections;

public abstract class CustomSequence : MonoBehaviour
{
    // sequence related shtuff
    protected IEnumerator sequence;
    public abstract string SequenceRequiredDone { get; }
    protected CustomSequenceManager mngr;

    // to be overridden by custom sequences
    public virtual string Id
    {
        // Defaults to the full runtime type name, namespace included, so each subclass gets its
        // own done-flag key unless it overrides this.
        get { return this.GetType().ToString(); }
    }
    /// <summary>
    /// Null means any event name can activate the sequence.
    /// </summary>
    public virtual string RequiredEventToActivate
    {
        get { return null; }
    }
    public virtual bool PersistsThroughSceneChanges
    {
        get { return true; }
    }
    public virtual bool NotifyOfTutorialEventsWhenInactive
    {
        get { return false; }
    }

    /// <summary>
    /// Returns true only when three things hold: the prerequisite sequence (if one is named) is
    /// done, this Id is not done, and the event matches. For example, an empty
    /// SequenceRequiredDone, an undone Id and a null RequiredEventToActivate give true for every
    /// event. If RequiredEventToActivate is "X" and the event is "Y", the result is false.
    /// </summary>
    public virtual bool CanActivate(string eventName)
    {
        bool satisfiesSequencePlay = string.IsNullOrEmpty(SequenceRequiredDone) || mngr.IsCustomSequenceDone(SequenceRequiredDone);
        bool notAlreadyDone = !mngr.IsCustomSequenceDone(Id);
        if (satisfiesSequencePlay && notAlreadyDone)
        {
            if (RequiredEventToActivate == null || RequiredEventToActivate == eventName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Captures the manager for later calls. A sequence already marked done is still registered
    /// when ShouldForceActive returns true.
    /// </summary>
    public virtual bool ShouldBeRegistered(CustomSequenceManager manager)
    {
        mngr = manager;
        if (!manager.IsCustomSequenceDone(Id) || ShouldForceActive())
        {
            return true;
        }
        return false;
    }

    public virtual bool ShouldForceActive()
    {
        return false;
    }

    // called when another custom sequence has been added while this one is active
    // refresh the sequence, it might uncover things that need refreshing
    public virtual void RefreshSequenceFromNewlyRegisteredSequence(CustomSequence seq)
    {
        DisableButtons(true);
    }

    // called when any event has occurred and this custom sequence is active
    public virtual void CustomEventOccurredWhileActive(string e)
    {
    }

    // called when any event has occurred and this custom sequence is inactive, but NotifyOfTutorialEventsWhenInactive == true
    public virtual void CustomEventOccurredWhileInactive(string e)
    {
    }

    /// <summary>
    /// The parent is cleared first because DontDestroyOnLoad only applies to root GameObjects. The
    /// back button stays disabled until Deactive runs.
    /// </summary>
    public virtual void Activate(string eventName)
    {
        this.transform.parent = null;
        this.gameObject.SetActive(true);
        if (PersistsThroughSceneChanges)
        {
            DontDestroyOnLoad(this.gameObject);
        }
        SceneSingleton<BackButtonManager>.Instance.BackButtonDisabled = true;
    }

    /// <summary>
    /// Re-enables the back button and tells the manager before the object is disabled and
    /// destroyed.
    /// </summary>
    public virtual void Deactive()
    {
        SceneSingleton<BackButtonManager>.Instance.BackButtonDisabled = false;
        mngr.CustomSequenceDeactivated();
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    protected void DisableButtons(bool val)
    {
    }

    /// <summary>
    /// Counts down t in real time, so it is unaffected by Time.timeScale, then advances co by one
    /// step. With t = 0.5 and frames of 0.2 s, t goes 0.5, 0.3, 0.1, -0.1, and co is advanced on
    /// the next resume.
    /// </summary>
    protected IEnumerator WaitFor(float t, IEnumerator co)
    {
        var previous = Time.realtimeSinceStartup;
        while (t > 0f)
        {
            t -= Time.realtimeSinceStartup - previous;
            previous = Time.realtimeSinceStartup;
            yield return null;
        }
        co.MoveNext();
    }

    protected void StartCustomSequenceCoroutine(IEnumerator seq)
    {
        sequence = seq;
        sequence.MoveNext();
    }

    protected void AdvanceActiveCustomSequenceCoroutine()
    {
        sequence.MoveNext();
    }

    protected virtual IEnumerator WaitForUISequence()
    {
        // Yields null twice, so the advance happens on the third resume.
        for (int i = 0; i < 2; i++)
        {
            yield return null; // let the UI update for one frame
        }
        AdvanceActiveCustomSequenceCoroutine();
    }

    protected virtual IEnumerator WaitForPopupAnimation()
    {
        // Unlike WaitFor, WaitForSeconds runs on scaled time, so a timeScale of 0 stalls this
        // step.
        yield return new WaitForSeconds(0.42f);
        AdvanceActiveCustomSequenceCoroutine();
    }
}
