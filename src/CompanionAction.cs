using System;
using UnityEngine;

/// <summary>
/// What a companion does besides following: Activate starts it for its owner, and it pauses and
/// resumes with him. While the action runs it may take over his movement and animation; when it is
/// done it calls AfterActionAnimationCleanupHandler.
/// </summary>
public class CompanionAction : MonoBehaviour
{
    public Action AfterActionAnimationCleanupHandler;

    protected BattleEntity owner;
    protected float[] attributes = new float[4];
    protected bool paused;

    public bool IsActionOverridingMovement { get; protected set; }
    public bool IsActionOverridingAnimation { get; protected set; }

    public virtual void SetAttributes(float primary, float secondary, float tertiary, float quaternary)
    {
        attributes = new float[] { primary, secondary, tertiary, quaternary };
    }

    public virtual void Activate(BattleEntity owner)
    {
        this.owner = owner;
        paused = false;
    }

    public virtual void Pause()
    {
        paused = true;
    }

    public virtual void Resume()
    {
        paused = false;
    }

    /// <summary>
    /// The owner's horizontal speed while the action overrides his movement.
    /// </summary>
    public virtual float GetForceX()
    {
        return 0f;
    }

    public virtual float GetForceY()
    {
        return 0f;
    }

    protected void FinishAction()
    {
        IsActionOverridingMovement = false;
        IsActionOverridingAnimation = false;
        if (AfterActionAnimationCleanupHandler != null)
        {
            AfterActionAnimationCleanupHandler();
        }
    }
}
