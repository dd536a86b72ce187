using System;
using UnityEngine;

/// <summary>
/// Fires when the hero collects one of the listed resources, with the resource as the first item.
/// </summary>
public class ResourceCollectedSkillTrigger : SkillTrigger
{
    public IngameCollectables[] resources;

    void Start()
    {
        IngameController ingame = SceneSingletonRequireExisting<IngameController>.Instance;
        ingame.ResourceCollectionListeners -= ResourceCollected;
        ingame.ResourceCollectionListeners += ResourceCollected;
    }

    protected void ResourceCollected(IngameCollectables resource, int count)
    {
        if (count > 0 && Array.IndexOf(resources, resource) >= 0)
        {
            Fire(resource);
        }
    }
}
