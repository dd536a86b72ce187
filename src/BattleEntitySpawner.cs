using UnityEngine;

/// <summary>
/// Spawns pooled entities at a position in the level.
/// </summary>
public class BattleEntitySpawner : SceneSingleton<BattleEntitySpawner>
{
    public T CreateEntity<T>(T prototype, Vector3 position, bool respawn = true) where T : Respawnable
    {
        T entity = ObjectPool.Get(prototype, false);
        entity.transform.position = position;
        if (respawn)
        {
            entity.Respawn();
        }
        return entity;
    }
}
