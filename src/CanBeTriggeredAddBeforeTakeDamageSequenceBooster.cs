/*
 * Hooks a subclass's EntityTakeDamage into the mitigator table of the watched character when a
 * skill starts, and unhooks it on Deactivate. The table is found by casting characterEntity to
 * BoostablePlayerCharacter or BossEntity. For any other entity, or none, no hook is made.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A triggered booster that, once its skill starts, sees every hit on its character before the
/// damage is applied and may change the damage (EntityTakeDamage), until the sequence is removed.
/// </summary>
public abstract class CanBeTriggeredAddBeforeTakeDamageSequenceBooster : CanBeTriggeredBooster
{
    [Header("BeforeTakeDamageSequence")]
    public GetHitTrigger.Character character;

    protected BattleEntity characterEntity;
    protected bool sequenceAdded;

    public override void StartSkill(params object[] items)
    {
        base.StartSkill(items);
        AddSequence();
    }

    protected virtual void AddSequence()
    {
        Dictionary<int, BoostablePlayerCharacter.DamageMitigator> mitigators = GetMitigators();
        if (mitigators == null)
        {
            return;
        }
        // Keyed by this component's instance id, so starting the skill again overwrites the same
        // entry instead of adding a second. When no table is found, sequenceAdded stays false.
        mitigators[GetInstanceID()] = EntityTakeDamage;
        sequenceAdded = true;
    }

    protected void RemoveSequence()
    {
        Dictionary<int, BoostablePlayerCharacter.DamageMitigator> mitigators = GetMitigators();
        if (mitigators != null)
        {
            // Removing an absent key changes nothing, so Deactivate can run even if AddSequence
            // never did.
            mitigators.Remove(GetInstanceID());
        }
        sequenceAdded = false;
    }

    protected abstract void EntityTakeDamage(BattleEntity ent, ref int damage, BattleEntity fromEntity, BattleEntity.DamageSourceType dtype);

    public override void Deactivate()
    {
        RemoveSequence();
        base.Deactivate();
    }

    protected Dictionary<int, BoostablePlayerCharacter.DamageMitigator> GetMitigators()
    {
        // The player cast is tried first; the boss table is used only when characterEntity is not
        // a BoostablePlayerCharacter.
        BoostablePlayerCharacter player = characterEntity as BoostablePlayerCharacter;
        if (player != null)
        {
            return player.DamageMitigators;
        }
        BossEntity boss = characterEntity as BossEntity;
        return boss != null ? boss.DamageMitigators : null;
    }
}
