/*
 * Damage from a player character is refused, returning false, unless that player is invincible.
 * Damage from any other source goes to the base handling.
 */
using UnityEngine;

public class BossGreedyLion : ActiveBattleEntity 
{
    public override bool TakeDamage(int dmg, BattleEntity source, BattleEntity.DamageSourceType sourceType, WeaponHitPosition hitPosition = null)
    {
        PlayerCharacter pla = source as PlayerCharacter;
        if (pla != null && !pla.Invincible)
        {
            return false;
        }

        return base.TakeDamage(dmg, source, sourceType, hitPosition);
    }
}
