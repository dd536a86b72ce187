/*
 * Abstract base for characters that move every frame, but only while alive and only after
 * StartRunning has been called. HandleMoving builds a force from GetForceX and GetForceY, which
 * return zero here for subclasses to override. It passes that force, scaled by deltaTime, to
 * MoveCharacter. The base MoveCharacter only pins local z to the depth recorded in StartRunning
 * and leaves x and y as they are.
 */
using UnityEngine;

public abstract class FollowingCharacter : BattleEntity
{
    [Header("FollowingCharacter")]
    public float distanceToUseMaxSpeedMultiplier = 5f;
    public Transform followTarget;
    public float maxSpeedMultiplier = 1.6f;
    protected bool runningHasStarted;
    protected float forceDepth;

    public virtual void StartRunning()
    {
        this.WakeUp();
        // The depth is recorded once here, and MoveCharacter reapplies it on every move.
        this.forceDepth = base.transform.localPosition.z;
        this.runningHasStarted = true;
    }

    protected virtual void Update()
    {
        // The empty branch means nothing moves until the entity is alive and running has started.
        if ((this.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive) || !this.runningHasStarted)
        {
        }
        else
        {
            this.HandleMoving(Time.deltaTime);
        }
    }

    protected virtual void HandleMoving(float deltaTime)
    {
        Vector3 force = Vector3.zero;
        force.x = this.GetForceX();
        force.y = this.GetForceY();
        // A zero force skips MoveCharacter entirely, so z is re-pinned only on frames that have
        // movement.
        if (force != Vector3.zero)
        {
            this.MoveCharacter(force * deltaTime);
        }
    }

    protected virtual void MoveCharacter(Vector3 move)
    {
        Vector3 localPosition = base.transform.localPosition;
        localPosition.z = this.forceDepth;
        base.transform.localPosition = localPosition;
    }

    protected virtual float GetForceX()
    {
        return 0f;
    }

    protected virtual float GetForceY()
    {
        return 0f;
    }

    protected Vector3 GetTargetPosition()
    {
        return this.followTarget.position;
    }

    public virtual void DisableParticleSystem()
    {
        // GetComponentsInChildren without arguments returns only active objects, including this
        // one, so particle systems on inactive children keep their state.
        ParticleSystem[] particles = base.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
        }
    }
}
