/*
 * Spawns one enemy chosen at random by weight from enemies, at the position found by the
 * drop-to-ground base class. WakeUp totals the weights, and GetRandomPrototype uses that total to
 * pick a prototype. CreateRespawnable builds the pick through BattleEntitySpawner, parents it
 * under the IngameController and copies the spawner's transform info. It then sticks the enemy to
 * the ground hit when sticking is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class CanBeTriggeredDropRandomEnemy : CanBeTriggeredDropToGroundSpawner {

    protected int totalWeight;

    public List<EnmeyWithWeight> enemies = new List<EnmeyWithWeight>();

    public override void WakeUp(GameObject attachedNode)
    {
        base.WakeUp(attachedNode);

        // The total is rebuilt on each WakeUp, so weight edits made before waking are picked up.
        totalWeight = 0;

        for(int i = 0; i < enemies.Count; i++)
        {
            totalWeight += enemies[i].weight;
        }
    }

    protected override Respawnable CreateRespawnable(Vector3 position)
    {
        Respawnable proto = GetRandomPrototype();

        #region Spawn
        Respawnable instance = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(proto, position);
        Transform instanceTransform = instance.transform;
        instanceTransform.parent = SceneSingletonRequireExisting<IngameController>.Instance.transform;
        // Uses the parent's rotation with the given position for the spawned enemy's transform.
        UtilityFunctions.CopyTransformWorldInRespawnsInfoList(position, transform.parent.rotation, instanceTransform);
        #endregion

        if (needStickToGround && groundTransform != null)
        {
            if (!string.IsNullOrEmpty(respawnAnimation))
            {
                instance.Despawned();
            }

            UtilityFunctions.StickToGround(instance.transform, groundTransform);
        }

        return instance;
    }

    protected virtual Respawnable GetRandomPrototype()
    {
        // With weights 2 and 3 the total is 5 and the draw is 1 to 5: draws 1 and 2 land on the
        // first entry, draws 3 to 5 on the second. Zero-weight entries are never picked.
        int weight = Random.Range(1, totalWeight + 1);

        for (int i = 0; i < enemies.Count; i++)
        {
            weight -= enemies[i].weight;

            if (weight <= 0)
            {
                return enemies[i].prototype;
            }
        }

        // Reached when the list is empty or the weights sum to zero, since the draw is then 1 and
        // never falls to zero.
        return null;
    }

    [System.Serializable]
    public class EnmeyWithWeight
    {
        public Respawnable prototype;
        public int weight;
    }
}
