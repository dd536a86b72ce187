using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills the ObjectPool ahead of time, so that spawning during play does not create copies.
/// </summary>
public class PrespawnHandler : SceneSingleton<PrespawnHandler>
{
    public void Pregenerate<T>(T prototype, int count) where T : Component
    {
        List<T> instances = new List<T>();
        for (int i = 0; i < count; i++)
        {
            instances.Add(ObjectPool.Get(prototype, false));
        }
        for (int i = 0; i < instances.Count; i++)
        {
            T instance = instances[i];
            ObjectPool.Return(ref instance);
        }
    }
}
