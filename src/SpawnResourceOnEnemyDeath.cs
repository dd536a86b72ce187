/*
 * Whenever an enemy-side entity dies other than by leaving the screen, spawns currentAttributes[0]
 * pooled collectables at its position. Each one carries currentAttributes[1] as damagePer and is
 * launched with a random impulse within an upward arc. Collectables stay disabled for
 * timeToEnableCollectable seconds after launch. Six instances are pregenerated on activation.
 */
using UnityEngine;
using System.Collections;

public class SpawnResourceOnEnemyDeath : FollowPlayerBooster 
{
    public Collectable resourceToSpawn;
    public Collectable resourceToSpawnNormal;

    public float spawnArcAngle = 30f, spawnArcDirection = 0f;
    public Vector2 spawnStrengthMinMax = new Vector2(30f, 50f);
    public float timeToEnableCollectable = 0.5f;

    public override void Activate()
    {
        base.Activate();
        SceneSingletonRequireExisting<IngameController>.Instance.ActiveBattleEntityDiedListeners -= ActiveBattleEntityDied;
        SceneSingletonRequireExisting<IngameController>.Instance.ActiveBattleEntityDiedListeners += ActiveBattleEntityDied;

        SceneSingleton<PrespawnHandler>.Instance.Pregenerate<Collectable>(resourceToSpawn, 6);
    }

    protected void ActiveBattleEntityDied(ActiveBattleEntity enemy, BattleEntity.DamageSourceType reason, BattleEntity from)
    {
        if (reason == BattleEntity.DamageSourceType.OutOfScreen || !enemy.OnSameSide(BattleEntity.Side.Enemy)) { return; }

        // The float attribute bounds an int loop, so a value like 2.5 spawns three collectables.
        for (int i = 0; i < currentAttributes[0]; i++)
        {
            SpawnResource(enemy.transform.position);
        }
    }

    protected void SpawnResource(Vector3 pos)
    {
        // The angle is uniform within spawnArcDirection ± half the arc. With the defaults 30 and 0
        // it lies between -15 and 15 degrees about the z axis, tilting Vector3.up.
        float angle = spawnArcDirection - spawnArcAngle * 0.5f + spawnArcAngle * Random.Range(0f, 1f);
        Vector3 direction = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.up;
        // Strength is random between x and y only when x < y; otherwise it is x. The defaults give
        // 30 to 50.
        direction *= spawnStrengthMinMax.x < spawnStrengthMinMax.y ? UnityEngine.Random.Range(spawnStrengthMinMax.x, spawnStrengthMinMax.y) : spawnStrengthMinMax.x;

        Collectable collectableInstance = ObjectPool.Get<Collectable>(resourceToSpawn, false);
        collectableInstance.transform.position = pos;
        collectableInstance.damagePer = currentAttributes[1];
        collectableInstance.Respawn();

        StartCoroutine(EnableCollectableAfter(timeToEnableCollectable, collectableInstance));

        Rigidbody rig = collectableInstance.GetComponent<Rigidbody>();
        // Zeroing the velocity first makes the impulse the whole launch speed.
        rig.velocity = Vector3.zero;
        rig.AddForce(direction, ForceMode.Impulse);
    }

    /// <summary>
    /// Keeps the collectable uncollectable for the given seconds, then enables it.
    /// </summary>
    protected IEnumerator EnableCollectableAfter(float time, Collectable collectable)
    {
        collectable.CollectableEnabled = false;
        yield return new WaitForSeconds(time);
        collectable.CollectableEnabled = true;
    }

    void OnDrawGizmos()
    {

    }
}
