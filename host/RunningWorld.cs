// Unity's part: the running scene's world prefabs, for the world generator.
using UnityEngine;

static partial class RunningScene
{
    /// <summary>The world's parts, and its sections: a stretch of ground with pickups, a gap, then one with an enemy.</summary>
    static void World(WorldGenerator world)
    {
        world.groundPrototype = Box("Ground", "GroundLayer", false).transform;
        world.gapFillPrototype = Box("GapFill", "GroundLayer", false).AddComponent<GapFill>();
        GameObject pickup = Box("Pickup", "Default", true);
        world.pickupPrototype = pickup.AddComponent<CollectableResource>();
        Blank.Fill(world.pickupPrototype);
        GameObject enemy = Box("Enemy", "EnemyLayer", true);
        BoxCollider body = enemy.GetComponent<BoxCollider>();
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(1f, 2f, 1f);
        ActiveBattleEntity entity = enemy.AddComponent<ActiveBattleEntity>();
        entity.entityType = ActiveBattleEntity.EntityType.StompableMelee;
        entity.scoreFromDestroying = 10;
        entity.eventsToDispatchOnDeath = new[] { GameEvent.StompableKilled };
        Blank.Fill(entity);
        world.enemyPrototype = entity;
        world.feverEndPrototype = Box("FeverEnd", "Default", true).AddComponent<FeverEndPart>();
        world.sections = new[]
        {
            new WorldGenerator.Section { groundLength = 30f, gapLength = 5f, pickups = 3, enemy = false },
            new WorldGenerator.Section { groundLength = 30f, gapLength = 5f, pickups = 2, enemy = true },
        };
    }
}
