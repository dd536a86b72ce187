/*
 * On wake-up, sets the flyer spawner's initial delay from the first attribute and listens for
 * collected resources. The first collection of the reduce-damage collectable while the player is
 * alive lowers the boss damage rate by the second attribute for the third attribute's seconds,
 * then adds it back.
 */
using UnityEngine;
using System.Collections;

public class ReduceDamageOnCollectableCollectBooster : PlayerBooster 
{
    [Header("ReduceDamage")]
    public FlyerSpawnerSequence spawner;

    /// <summary>
    /// Set when an effect starts and not cleared in this class, so only one effect runs per
    /// booster.
    /// </summary>
    protected bool collected;

    public override void WakeUp(GameObject attachedNode)
    {
        base.WakeUp(attachedNode);
        spawner.spawnTimeInitial = currentAttributes[0];

        SceneSingletonRequireExisting<IngameController>.Instance.ResourceCollectionListeners += ResourceCollected;
    }

    protected virtual void ResourceCollected(IngameCollectables resource, int count)
    {
        BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        if (count <= 0 || collected || resource != IngameCollectables.ReduceDamageCollectable || player.VitalityStatus != ActiveBattleEntity.VitalityState.Alive) { return; }

        StartCoroutine(ReduceDamageSequence());
    }

    protected IEnumerator ReduceDamageSequence()
    {
        collected = true;

        BossEntity boss = SceneSingletonRequireExisting<IngameController>.Instance.BossInstance;
        // The negative call here and the positive call after the timer cancel out, for example 0.3
        // taken off and later 0.3 added back.
        boss.addDamageRate(-currentAttributes[1]);

        float timer = 0f;
        while (timer < currentAttributes[2])
        {
            timer += Time.deltaTime;
            yield return null;
        }
        boss.addDamageRate(currentAttributes[1]);
    }
}
