using UnityEngine;

/// <summary>
/// A pickup that counts as amount of its resource, such as a diamond or a debuff item. A change of
/// the resource lasts until the pickup is spawned again.
/// </summary>
public class CollectableResource : Collectable
{
    [Header("CollectableResource")]
    public IngameCollectables ingameCollectables = IngameCollectables.Diamond;
    public int amount = 1;

    protected IngameCollectables spawnedAs;

    protected virtual void Awake()
    {
        spawnedAs = ingameCollectables;
    }

    public override void Respawn()
    {
        base.Respawn();
        ingameCollectables = spawnedAs;
    }

    protected override void Collected(PlayerCharacter player)
    {
        SceneSingletonRequireExisting<IngameController>.Instance.ResourceCollected(ingameCollectables, amount);
        if (ingameCollectables == IngameCollectables.Diamond)
        {
            Singleton<EventController>.Instance.EventOccurred(GameEvent.GoldDiamondCollected);
        }
    }
}
