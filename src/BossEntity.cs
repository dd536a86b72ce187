/*
 * Keeps the boss at a set x distance from the player target each frame and registers it with the
 * IngameController when it wakes up. Every hit passes through the mitigators, then the damage
 * rate, then the revive functions, before the base damage handling runs. Boosters add entries to
 * DamageMitigators and change damageRate through addDamageRate. Stun, StunSequence, Interrupt and
 * RecoverFromComa pair PauseEntity with ResumeEntity and fall back to the idle animation. Update
 * does nothing while doStop or paused is set, so a stopped boss does not move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level boss: it keeps its distance ahead of the runner, takes damage scaled by its damage
/// rate, can be stunned, and may be revived by registered revive functions before it dies.
/// </summary>
public class BossEntity : BattleEntity
{
    [Header("BossEntity")]
    public float distanceAhead = 12f;
    public Vector3 hitOffset = new Vector3(0f, 2f, 0f);
    public string idleAnimation;
    public string stunAnimation;
    public string hitFlyAnimation;

    /// <summary>
    /// Revive functions by key; each returns the share of health to revive with, or -1.
    /// </summary>
    public readonly Dictionary<int, Func<float>> bossRevives = new Dictionary<int, Func<float>>();

    /// <summary>
    /// Keyed mitigators that can change a hit's damage through ref before the damage rate applies.
    /// A triggered booster stores itself under its instance id, so each booster holds at most one
    /// entry.
    /// </summary>
    public readonly Dictionary<int, BoostablePlayerCharacter.DamageMitigator> DamageMitigators = new Dictionary<int, BoostablePlayerCharacter.DamageMitigator>();

    public bool doStop { get; set; }
    /// <summary>
    /// Extra share of damage: 0 leaves hits unchanged and 0.5 makes them one and a half times as
    /// large. WakeUp resets it from DamageRateModifier.Rate.
    /// </summary>
    protected float damageRate;

    public Vector3 HitPosition
    {
        get { return transform.position + hitOffset; }
    }

    public override void WakeUp()
    {
        base.WakeUp();
        damageRate = DamageRateModifier.Rate;
        doStop = false;
        // The boss registers itself here so boosters can reach it through
        // IngameController.BossInstance.
        IngameController ingame = SceneSingletonRequireExisting<IngameController>.Instance;
        ingame.BossInstance = this;
        ingame.isBossBattle = true;
        ingame.bossDie = false;
        PlayAnimation(idleAnimation, true);
    }

    protected virtual void Update()
    {
        if (doStop || paused || VitalityStatus != EntityVitalityStatus.Alive)
        {
            return;
        }
        Vector3 target = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.GetTargetPosition();
        Vector3 pos = transform.position;
        // Only x moves, by at most 20 units per second. For example, with a target at x 100 and
        // distanceAhead 12 the boss heads for x 88, moving about 0.33 units per frame at 60 fps.
        pos.x = Mathf.MoveTowards(pos.x, target.x - distanceAhead, 20f * Time.deltaTime);
        transform.position = pos;
    }

    /// <summary>
    /// Boosts add a positive rate and later subtract the same amount, so overlapping boosts add up
    /// and unwind one by one.
    /// </summary>
    public void addDamageRate(float rate)
    {
        damageRate += rate;
    }

    public override bool TakeDamage(int dmg, BattleEntity source, DamageSourceType sourceType, WeaponHitPosition hitPosition = null)
    {
        if (VitalityStatus == EntityVitalityStatus.Alive)
        {
            // The mitigators are copied first, so a mitigator that changes the dictionary while it
            // runs does not break the enumeration.
            foreach (BoostablePlayerCharacter.DamageMitigator mitigator in new List<BoostablePlayerCharacter.DamageMitigator>(DamageMitigators.Values))
            {
                mitigator(this, ref dmg, source, sourceType);
            }
            // A hit mitigated to zero or less counts as handled and never reaches health or the
            // revives.
            if (dmg <= 0)
            {
                return true;
            }
        }
        // The rate applies even when the boss is not alive. For example, 40 damage at rate 0.25
        // becomes RoundToInt(50) = 50.
        dmg = Mathf.RoundToInt(dmg * (1f + damageRate));
        // Only a hit that would kill a living boss asks the revives, in dictionary order, and the
        // first share of 0 or more wins. With MaxHealth 1000 a share of 0.3 gives 300 health, and
        // a share of 0 still leaves 1. The hit is then dropped and false is returned.
        if (VitalityStatus == EntityVitalityStatus.Alive && dmg >= Health)
        {
            foreach (Func<float> revive in new List<Func<float>>(bossRevives.Values))
            {
                float share = revive();
                if (share >= 0f)
                {
                    Health = Mathf.Max(1, Mathf.RoundToInt(MaxHealth * share));
                    return false;
                }
            }
        }
        return base.TakeDamage(dmg, source, sourceType, hitPosition);
    }

    public override void Die(DamageSourceType reason, BattleEntity from)
    {
        // The flag is set before BossKilled is raised, so listeners already see bossDie.
        SceneSingletonRequireExisting<IngameController>.Instance.bossDie = true;
        Singleton<EventController>.Instance.EventOccurred(GameEvent.BossKilled);
        base.Die(reason, from);
    }

    public void BossHitFly()
    {
        StartCoroutine(TransitionAnimationAndLoop(hitFlyAnimation, idleAnimation));
    }

    /// <summary>
    /// Stops the boss until it recovers; a duration of 0 or less waits for RecoverFromComa.
    /// </summary>
    public void Stun(float duration, bool showStun)
    {
        // With a duration of 0 or less no coroutine starts, and only RecoverFromComa resumes the
        // boss.
        PauseEntity();
        if (showStun)
        {
            PlayAnimation(stunAnimation, true);
        }
        if (duration > 0f)
        {
            StartCoroutine(StunSequence(duration));
        }
    }

    protected IEnumerator StunSequence(float duration)
    {
        yield return new WaitForSeconds(duration);
        RecoverFromComa();
    }

    public void Interrupt()
    {
        // This also cancels a pending StunSequence or hit-fly transition, but it does not resume
        // the entity, so a stunned boss stays paused in its idle animation.
        StopAllCoroutines();
        PlayAnimation(idleAnimation, true);
    }

    public void RecoverFromComa()
    {
        ResumeEntity();
        PlayAnimation(idleAnimation, true);
    }
}
