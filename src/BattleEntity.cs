/*
 * Tracks a fighter's health, side and state, which moves from Alive to Zombie to Dead. TakeDamage
 * lowers Health, and when it reaches zero StartDyingSequence switches to Zombie, notifies
 * OnBeforeDeathListeners once, and runs DyingSequence. DyingSequence plays the dying effects and
 * then calls Die, which sets Dead, stops all coroutines and despawns. Respawn restores full health
 * and Alive through WakeUp. Pause, animal change and force methods are separate switches that
 * subclasses can override.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Anything that fights: health, side and damage, and the way from alive through zombie (dying) to
/// dead.
/// </summary>
public class BattleEntity : Respawnable
{
    public enum DamageSourceType
    {
        Unknown,
        EnemyDefault,
        EnemyPower,
        Gap,
        OutOfScreen,
        LoseControl
    }

    public enum EntityVitalityStatus
    {
        Alive,
        Zombie,
        Dead
    }

    public enum Side
    {
        Player,
        Enemy
    }

    [Header("BattleEntity")]
    public SkeletonAnimation AnimationTarget;
    public int MaxHealth = 1;
    public int damage = 1;
    public DamageSourceType damageType = DamageSourceType.EnemyDefault;
    public Side sidedWith = Side.Enemy;
    public string dyingAnimation;
    [FMODUnity.EventRef]
    public string dyingAudio;
    public ParticleSystem dyingParticles;

    public event Action<BattleEntity, DamageSourceType, BattleEntity> OnBeforeDeathListeners;

    /// <summary>
    /// Health stays 0 and VitalityStatus stays Alive, the enum's first value, until WakeUp sets
    /// them.
    /// </summary>
    public int Health { get; set; }
    public EntityVitalityStatus VitalityStatus { get; set; }
    public bool IsDisarmed { get; set; }
    public bool ActAsPlayer { get; set; }
    public bool paused { get; protected set; }
    public bool isAnimal { get; protected set; }
    public Rigidbody rb { get; protected set; }

    /// <summary>
    /// True while the animal change lasts.
    /// </summary>
    public bool changing
    {
        get { return isAnimal; }
    }

    public virtual bool Moverable
    {
        // The entity counts as movable whenever it is not paused.
        get { return !paused; }
    }

    protected virtual void Awake()
    {
        rb = GetComponent<Rigidbody>();
        if (AnimationTarget == null)
        {
            // When no target is set, the first SkeletonAnimation among the children is used,
            // including inactive ones.
            AnimationTarget = GetComponentInChildren<SkeletonAnimation>(true);
        }
    }

    protected virtual void OnDrawGizmos()
    {
    }

    public override void Respawn()
    {
        // The base respawn runs first, then WakeUp resets health, status and pause.
        base.Respawn();
        WakeUp();
    }

    public virtual void WakeUp()
    {
        Health = MaxHealth;
        VitalityStatus = EntityVitalityStatus.Alive;
        paused = false;
    }

    public bool OnSameSide(Side side)
    {
        return sidedWith == side;
    }

    public void ShowVisuals(bool show)
    {
        if (AnimationTarget != null)
        {
            AnimationTarget.gameObject.SetActive(show);
        }
    }

    #region Damage and death
    /// <summary>
    /// Returns true when the damage was fully handled, that is the entity died or was not alive;
    /// false means it took the hit and lives on.
    /// </summary>
    public virtual bool TakeDamage(int dmg, BattleEntity source, DamageSourceType sourceType, WeaponHitPosition hitPosition = null)
    {
        // For example, with Health 3, a hit of 1 leaves 2 and returns false, while a hit of 5
        // clamps Health to 0, starts dying and returns true. A Zombie or Dead entity returns true
        // without any change.
        if (VitalityStatus != EntityVitalityStatus.Alive)
        {
            return true;
        }
        Health -= dmg;
        if (Health > 0)
        {
            return false;
        }
        Health = 0;
        StartDyingSequence(sourceType, source);
        return true;
    }

    public virtual void StartDyingSequence(DamageSourceType reason, BattleEntity from)
    {
        if (VitalityStatus != EntityVitalityStatus.Alive)
        {
            return;
        }
        // The status becomes Zombie before the listeners run, so a listener that deals more damage
        // gets true at once and cannot start a second dying sequence.
        VitalityStatus = EntityVitalityStatus.Zombie;
        BeforeDeathListenersEvent(reason, from);
        // StartCoroutine runs the sequence up to its first yield, so with no dying animation Die
        // is called before this method returns.
        StartCoroutine(DyingSequence(reason, from));
    }

    protected void BeforeDeathListenersEvent(DamageSourceType reason, BattleEntity from)
    {
        if (OnBeforeDeathListeners != null)
        {
            OnBeforeDeathListeners(this, reason, from);
        }
    }

    /// <summary>
    /// Plays the dying animation, particles and sound, waits for the animation, then dies.
    /// </summary>
    protected virtual IEnumerator DyingSequence(DamageSourceType reason, BattleEntity from)
    {
        if (dyingParticles != null)
        {
            dyingParticles.Play();
        }
        SoundManager<GameSoundManager>.instance.PlaySoundOnce(dyingAudio);
        if (!string.IsNullOrEmpty(dyingAnimation) && AnimationTarget != null)
        {
            PlayAnimation(dyingAnimation);
            // The entity waits one frame at a time until the dying animation stops playing.
            while (AnimationTarget.IsPlaying(dyingAnimation))
            {
                yield return null;
            }
        }
        Die(reason, from);
    }

    public virtual void Die(DamageSourceType reason, BattleEntity from)
    {
        VitalityStatus = EntityVitalityStatus.Dead;
        // StopAllCoroutines also cancels a pending animal timer. Calling Die directly skips the
        // Zombie state and the before-death event.
        StopAllCoroutines();
        ForceDespawn();
    }
    #endregion

    #region Pause and animal change
    public virtual void PauseEntity()
    {
        paused = true;
    }

    public virtual void ResumeEntity()
    {
        paused = false;
    }

    public virtual void ChangeToAnimal(float changeTime)
    {
        isAnimal = true;
        // Each call starts its own timer, and whichever timer ends first restores the entity.
        StartCoroutine(AnimalSequence(changeTime));
    }

    protected IEnumerator AnimalSequence(float changeTime)
    {
        yield return new WaitForSeconds(changeTime);
        // If the entity was already restored, the timer does nothing.
        if (isAnimal)
        {
            AnimalRestoreToNormal();
        }
    }

    public virtual void AnimalRestoreToNormal()
    {
        isAnimal = false;
    }
    #endregion

    #region Forces
    public virtual void AddForce(Vector3 force, ForceMode mode = ForceMode.Impulse)
    {
        if (rb != null)
        {
            // With no Rigidbody the force methods do nothing, and GetForce returns zero.
            rb.AddForce(force, mode);
        }
    }

    public virtual void SetForce(Vector3 force)
    {
        if (rb != null)
        {
            rb.velocity = force;
        }
    }

    public virtual Vector3 GetForce()
    {
        return rb != null ? rb.velocity : Vector3.zero;
    }
    #endregion

    #region Animation
    /// <summary>
    /// fade is the loop flag; the callers name it so.
    /// </summary>
    public virtual void PlayAnimation(string animationName, bool fade = false, float fadeTime = 0.3f, float blend = 1f, float blendTime = 0f, float speed = 1f)
    {
        AnimationTarget.PlayAnimation(animationName, fade, fadeTime, blend, blendTime, speed);
    }

    /// <summary>
    /// Plays the transition once, then loops the second animation.
    /// </summary>
    protected IEnumerator TransitionAnimationAndLoop(string transition, string loop)
    {
        PlayAnimation(transition, false);
        while (AnimationTarget.IsPlaying(transition))
        {
            yield return null;
        }
        // The loop starts only after the transition has finished playing.
        PlayAnimation(loop, true);
    }
    #endregion
}
