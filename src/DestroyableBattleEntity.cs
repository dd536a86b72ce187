/*
 * Makes an active entity take damage equal to the damage of any armed, alive entity that collides
 * with it, after the base collision handling.
 */
using UnityEngine;

public class DestroyableBattleEntity : ActiveBattleEntity {
	protected override void CollidedWithBattleEntity (BattleEntity ent, Collider coll)
	{
		base.CollidedWithBattleEntity (ent, coll);
		if(ent.IsDisarmed || ent.VitalityStatus != EntityVitalityStatus.Alive) {
			return;
		}

		TakeDamage(ent.damage, ent, BattleEntity.DamageSourceType.EnemyDefault, null);
	}
}
