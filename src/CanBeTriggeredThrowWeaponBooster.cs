/*
 * Pregenerates three weapon copies on Activate. Each StartSkill then runs one throw sequence,
 * which spawns weapons through BattleEntitySpawner and shoots them under the IngameController's
 * transform. While a sequence runs, the throwing flag drops new skills before base.StartSkill is
 * called.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Each skill throws currentAttributes[0] weapons, timeBetweenThrows apart, from the spawn node
/// with throwVelocity; a new skill waits until the throws are done.
/// </summary>
public class CanBeTriggeredThrowWeaponBooster : CanBeTriggeredBooster
{
    [Header("CanBeTriggeredThrowWeaponBooster")]
    public FlyingWeapon weaponPrototype;
    public Transform weaponSpawnNode;
    public Vector3 throwVelocity = new Vector3(-40f, 0f, 0f);
    public float timeBetweenThrows = 0.3f;

    protected bool throwing;

    public override void Activate()
    {
        base.Activate();
        throwing = false;
        SceneSingleton<PrespawnHandler>.Instance.Pregenerate(weaponPrototype, 3);
    }

    public override void StartSkill(params object[] items)
    {
        if (throwing)
        {
            return;
        }
        base.StartSkill(items);
        // The count is a float, and the loop runs while i < amount, so 2.5 throws three weapons
        // and 0 throws none.
        StartCoroutine(ThrowSequence(currentAttributes[0]));
    }

    protected virtual IEnumerator ThrowSequence(float amount)
    {
        throwing = true;
        Transform ingame = SceneSingletonRequireExisting<IngameController>.Instance.transform;
        for (int i = 0; i < amount; i++)
        {
            // Without a spawn node, the booster's own position is used.
            FlyingWeapon weapon = CreateWeapon((weaponSpawnNode != null ? weaponSpawnNode : transform).position);
            weapon.ShootToDirection(throwVelocity, ingame);
            // With a spacing of zero or less, every weapon leaves in the same frame.
            if (timeBetweenThrows > 0f)
            {
                yield return new WaitForSeconds(timeBetweenThrows);
            }
        }
        throwing = false;
    }

    protected virtual FlyingWeapon CreateWeapon(Vector3 pos)
    {
        FlyingWeapon weapon = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(weaponPrototype, pos, true);
        weapon.transform.position = pos;
        return weapon;
    }
}
