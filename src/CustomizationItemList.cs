/*
 * Builds and serves customization item prototypes from Spine skeleton assets, and keeps the
 * component alive across scene loads. init turns each definition into a CustomizationItem by
 * resolving its attachment parts in the named skeleton asset. It then stores the non-empty items
 * by prefab ID for GetItemPrototypeForprefabID to look up.
 */
using System.Collections.Generic;
using Spine;
using UnityEngine;

public class CustomizationItemList : SceneSingleton<CustomizationItemList>
{
    //You need to wait until all spine's are loaded before you attachment a part of it, BossAssetLoader sets this up.
    public List<SkeletonDataAsset>                     skeletonDataResources;
    public Dictionary<string, CustomizationItem> itemDictionary = new Dictionary<string, CustomizationItem>();
    
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this);
    }

    public void init()
    {
        // With no skeleton assets, init returns before clearing, so items from an earlier call
        // stay in place.
        if (skeletonDataResources == null || skeletonDataResources.Count <= 0)
        {
            Logger.Error("CustomizationItemList : skeletonDataResources is NULL.    No customizationItems");
            return;
        }

        itemDictionary.Clear();

        foreach (var definition in CustomizationItemDefinitions.customizationItemDefinitions)
        {
            SkeletonDataAsset targetSkeletonData = skeletonDataResources.Find(x => x.name == definition.sourceSkeletonName);
            // A definition whose skeleton asset is missing is skipped entirely, while a missing
            // attachment below skips only that part.
            if (targetSkeletonData == null)
            {
                Logger.Error("skeletonDataResources does not contain " + definition.sourceSkeletonName);
                continue;
            }

            CustomizationItem item = new CustomizationItem();
            item.category = definition.category;
            
            //add part and attachment
            for (int i = 0; i < definition.attachmentParts.Length; i++)
            {
                var part = definition.attachmentParts[i];
                
                Attachment attachment = SpineAttachment.GetAttachment(part.skin, part.slot, part.name, targetSkeletonData);

                if (attachment == null)
                {
                    Logger.Error(part.name + "can not be found attachment in" + definition.sourceSkeletonName);
                    continue;
                }

                string customizationSlotName = CustomizationItemDefinitions.GetCustomizationSlotPath(part.part);
                item.AddPart(customizationSlotName, attachment);
            }
            
            if (!item.isEmpty())
            {
                // Dictionary.Add throws if two definitions yield non-empty items with the same
                // prefab ID.
                itemDictionary.Add(definition.prefabID, item);
            }
        }
    }
    
    public CustomizationItem GetItemPrototypeForprefabID(string id)
    {
        // Returns the shared prototype instance, or null for an unknown ID.
        return itemDictionary.ContainsKey(id) ? itemDictionary[id] : null;
    }
}
