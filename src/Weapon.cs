using UnityEngine;

/// <summary>
/// A weapon: it hurts the first living entity of the other side that it touches and is used up by
/// the hit.
/// </summary>
public class Weapon : ActiveBattleEntity
{
    [Header("Weapon")]
    public WeaponHitPosition hitPosition;

    /// <summary>
    /// Blows do not wear a weapon down; it is only ever destroyed outright.
    /// </summary>
    public override bool TakeDamage(int dmg, BattleEntity source, DamageSourceType sourceType, WeaponHitPosition hitPosition = null)
    {
        return false;
    }

    protected override void CollidedWithBattleEntity(BattleEntity ent, Collider coll)
    {
        if (VitalityStatus != EntityVitalityStatus.Alive || ent.VitalityStatus != EntityVitalityStatus.Alive)
        {
            return;
        }
        HitEntity(ent);
    }

    protected virtual void HitEntity(BattleEntity ent)
    {
        if (!IsDisarmed && damage > 0)
        {
            ent.TakeDamage(damage, this, damageType, hitPosition);
        }
        UsedUp();
    }

    /// <summary>
    /// Leaves the level without dying, so a hit gives no score and no death events.
    /// </summary>
    protected void UsedUp()
    {
        VitalityStatus = EntityVitalityStatus.Dead;
        StopAllCoroutines();
        ForceDespawn();
    }
}
