/*
 * A static active entity that, after the base collision handling, takes the other entity's damage.
 * It skips everything if it is not alive itself or if the other entity is dead.
 */
using UnityEngine;

public class NonStompableStaticBattleEntity : ActiveBattleEntity
{
    protected override void CollidedWithBattleEntity(BattleEntity ent, Collider coll)
    {
        if ((this.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive) || (ent.VitalityStatus == BattleEntity.EntityVitalityStatus.Dead))
        {
            return;
        }
        base.CollidedWithBattleEntity(ent, coll);
        // This check runs after the base call, so an entity that the base handling disarmed or
        // killed deals no damage.
        if (!ent.IsDisarmed && (ent.VitalityStatus == BattleEntity.EntityVitalityStatus.Alive))
        {
            this.TakeDamage(ent.damage, ent, BattleEntity.DamageSourceType.EnemyDefault, null);
        }
    }
}
