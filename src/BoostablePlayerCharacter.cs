using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero as the boosters see him: jump and hold input, damage mitigators, and the listener
/// lists that boosters and companions hook into.
/// </summary>
public class BoostablePlayerCharacter : PlayerCharacter
{
    /// <summary>
    /// May lower the damage before it is applied; damage brought to 0 is absorbed.
    /// </summary>
    public delegate void DamageMitigator(BattleEntity ent, ref int damage, BattleEntity fromEntity, DamageSourceType dtype);

    public readonly Dictionary<int, DamageMitigator> DamageMitigators = new Dictionary<int, DamageMitigator>();

    public event Action<BattleEntity, DamageSourceType, BattleEntity> OnCharacterDeathListeners;
    public event Action<BattleEntity, DamageSourceType, BattleEntity> OnDeathListeners;
    public event Action<BoostablePlayerCharacter, bool> OnHoldingActionToggledListeners;
    public event Action<BoostablePlayerCharacter> OnJumpAttemptListeners;
    public event Action<bool> OnPlayerCarriedListeners;

    /// <summary>
    /// Called whenever the hero lands, on foot or on his mount.
    /// </summary>
    public Action LandingListeners = delegate { };

    /// <summary>
    /// The input's jump: listeners hear every attempt, even one that cannot jump.
    /// </summary>
    public void JumpAttempt()
    {
        if (OnJumpAttemptListeners != null)
        {
            OnJumpAttemptListeners(this);
        }
        StartCoroutine(Jump());
    }

    public override void HoldingActionToggled(bool holding)
    {
        base.HoldingActionToggled(holding);
        if (OnHoldingActionToggledListeners != null)
        {
            OnHoldingActionToggledListeners(this, holding);
        }
    }

    public bool CanBeDeBuff(BoostablePlayerCharacter player)
    {
        return !player.Invincible && player.VitalityStatus == EntityVitalityStatus.Alive;
    }

    public override bool TakeDamage(int dmg, BattleEntity source, DamageSourceType sourceType, WeaponHitPosition hitPosition = null)
    {
        if (!Invincible && VitalityStatus == EntityVitalityStatus.Alive)
        {
            foreach (DamageMitigator mitigator in new List<DamageMitigator>(DamageMitigators.Values))
            {
                mitigator(this, ref dmg, source, sourceType);
            }
            if (dmg <= 0)
            {
                return true;
            }
        }
        return base.TakeDamage(dmg, source, sourceType, hitPosition);
    }

    public override void MakeCharacterCarried(bool carried)
    {
        base.MakeCharacterCarried(carried);
        if (OnPlayerCarriedListeners != null)
        {
            OnPlayerCarriedListeners(carried);
        }
    }

    public override IEnumerator Land()
    {
        if (VitalityStatus == EntityVitalityStatus.Alive)
        {
            LandingListeners();
        }
        return base.Land();
    }

    public override void Die(DamageSourceType reason, BattleEntity source)
    {
        if (OnCharacterDeathListeners != null)
        {
            OnCharacterDeathListeners(this, reason, source);
        }
        if (OnDeathListeners != null)
        {
            OnDeathListeners(this, reason, source);
        }
        base.Die(reason, source);
    }
}
