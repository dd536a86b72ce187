using UnityEngine;

/// <summary>
/// A scene object that is spawned, despawned and spawned again, usually out of the ObjectPool.
/// </summary>
public class Respawnable : MonoBehaviour
{
    public bool IsSpawned { get; protected set; }

    public virtual void Respawn()
    {
        IsSpawned = true;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Marks the object as gone; it stays visible until it is deactivated.
    /// </summary>
    public virtual void Despawned()
    {
        IsSpawned = false;
    }

    public virtual void ForceDespawn()
    {
        Despawned();
        gameObject.SetActive(false);
    }
}
