using System;
using UnityEngine;

/// <summary>
/// Decides when a booster's skill starts. Once StartCaculateTriggerCondition was called it checks
/// its condition and fires StartSkillListener, except while it is paused; pauses nest.
/// </summary>
public abstract class SkillTrigger : MonoBehaviour
{
    public event Action<object[]> StartSkillListener;

    protected bool started;
    protected int pauseCount;

    protected bool IsCalculating
    {
        get { return started && pauseCount == 0; }
    }

    public void StartCaculateTriggerCondition()
    {
        started = true;
        pauseCount = 0;
        ResetCondition();
    }

    public void PauseCaculateTriggerCondition()
    {
        pauseCount++;
    }

    /// <summary>
    /// Ends one pause; the condition starts over unless keepProgress.
    /// </summary>
    public void ResumeCaculateTriggerCondition(bool keepProgress = false)
    {
        pauseCount = Mathf.Max(0, pauseCount - 1);
        if (!keepProgress)
        {
            ResetCondition();
        }
    }

    protected virtual void ResetCondition()
    {
    }

    protected void Fire(params object[] items)
    {
        if (IsCalculating && StartSkillListener != null)
        {
            StartSkillListener(items);
        }
    }
}
