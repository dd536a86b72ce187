using UnityEngine;

/// <summary>
/// Hands out flying pickups from the pool.
/// </summary>
public class FlyerCollecterSpawner : SceneSingleton<FlyerCollecterSpawner>
{
    public FlyerCollectable CreateFlyer(FlyerCollectable prototype, Vector3 position)
    {
        return SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(prototype, position, true);
    }
}
