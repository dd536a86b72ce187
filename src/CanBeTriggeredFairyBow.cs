/*
 * Fires arrows that grow with enemy kills. Activate hooks enemy deaths once, resets the kill count
 * and reads the cap from currentAttributes[1]. Each enemy death raises the count, up to that cap,
 * unless it was out of screen or had no killer. CreateWeapon scales each DirectHitWeapon from 1 to
 * maxScale, and its damage from currentAttributes[2] to currentAttributes[3], by the ratio of
 * kills to the cap.
 */
using System.Collections;
using UnityEngine;

public class CanBeTriggeredFairyBow : CanBeTriggeredThrowWeaponBooster {

    [Header("ElfArrow")]
    public float maxScale = 2.5f;

    public int maxScaleKillCount = 10;

    protected int currentKillCount;

    public override void Activate()
    {
        base.Activate();
        SceneSingletonRequireExisting<IngameController>.Instance.ActiveBattleEntityDiedListeners -= ActiveBattleEntityDead;
        SceneSingletonRequireExisting<IngameController>.Instance.ActiveBattleEntityDiedListeners += ActiveBattleEntityDead;
        currentKillCount = 0;

        // The attribute overrides the serialized maxScaleKillCount on every Activate.
        maxScaleKillCount = (int)currentAttributes[1];
    }

    protected override FlyingWeapon CreateWeapon(Vector3 pos)
    {
        DirectHitWeapon weapon = base.CreateWeapon(pos) as DirectHitWeapon;

        if (weapon != null)
        {
            // With a cap of 10 and 5 kills the proportion is 0.5, so maxScale 2.5 gives a scale of
            // 1.75, and damages 10 to 30 give 20.
            float proportion = (float)currentKillCount / maxScaleKillCount;

            weapon.transform.localScale = Vector3.one * Mathf.Lerp(1, maxScale, proportion);
            weapon.damage = (int)Mathf.Lerp(currentAttributes[2], currentAttributes[3], proportion);
        }

        return weapon;
    }

    protected override IEnumerator ThrowSequence(float amount)
    {
        // The amount passed in is ignored; the base sequence always receives 1.
        amount = 1.0f;

        return base.ThrowSequence(amount);
    }

    protected void ActiveBattleEntityDead(ActiveBattleEntity enemy, BattleEntity.DamageSourceType reason, BattleEntity from)
    {
        if (reason == BattleEntity.DamageSourceType.OutOfScreen || !enemy.OnSameSide(BattleEntity.Side.Enemy) || currentKillCount >= maxScaleKillCount)
        {
            return;
        }

        if(from == null)
        {
            return;
        }

        currentKillCount++;
    }

}
