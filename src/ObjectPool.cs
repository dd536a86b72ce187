using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of prototypes: Get hands out a returned instance of the prototype or a new
/// copy, Return puts an instance back and clears the caller's reference.
/// </summary>
public static class ObjectPool
{
    private static readonly Dictionary<Object, Stack<Component>> pools = new Dictionary<Object, Stack<Component>>();
    private static readonly Dictionary<Component, Object> prototypes = new Dictionary<Component, Object>();

    public static T Get<T>(T prototype, bool activate = true) where T : Component
    {
        Stack<Component> pool;
        if (pools.TryGetValue(prototype, out pool))
        {
            while (pool.Count > 0)
            {
                T pooled = pool.Pop() as T;
                // Instances destroyed with their scene are skipped.
                if (pooled != null)
                {
                    pooled.gameObject.SetActive(activate);
                    return pooled;
                }
            }
        }
        T instance = Object.Instantiate(prototype);
        instance.gameObject.SetActive(activate);
        prototypes[instance] = prototype;
        return instance;
    }

    /// <summary>
    /// An instance that did not come from the pool is destroyed instead.
    /// </summary>
    public static void Return<T>(ref T instance, bool deactivate = true, Transform parent = null) where T : Component
    {
        if (instance == null)
        {
            instance = null;
            return;
        }
        Object prototype;
        if (!prototypes.TryGetValue(instance, out prototype))
        {
            Object.Destroy(instance.gameObject);
            instance = null;
            return;
        }
        if (deactivate)
        {
            instance.gameObject.SetActive(false);
        }
        instance.transform.parent = parent;
        Stack<Component> pool;
        if (!pools.TryGetValue(prototype, out pool))
        {
            pool = new Stack<Component>();
            pools[prototype] = pool;
        }
        pool.Push(instance);
        instance = null;
    }
}
