/*
 * Keeps how many of each consumable type the player owns; a type with no entry reads as zero.
 */
using GeminiMiniJSON;
using System.Collections.Generic;

public class ConsumablesStorage
{
    private Dictionary<ConsumableType, GeminiObfuscatedInteger> ownedConsumables = new Dictionary<ConsumableType, GeminiObfuscatedInteger>();

    public int GetConsumableCount(ConsumableType type)
    {
        return ownedConsumables.ContainsKey(type) ? (int)ownedConsumables[type] : 0;
    }

    public void ModifyConsumableCount(ConsumableType type, int delta, bool immediatePersistent = true)
    {
        if (delta == 0)
            return;

        int previousCount = GetConsumableCount(type);
        int newCount      = previousCount + delta;
        // Counts are clamped at zero: owning 2 with a delta of -5 gives -3, which becomes 0. A
        // zero delta returns early without creating an entry.
        if (newCount < 0)
        {
            newCount = 0;
            delta    = -previousCount;
        }

        ownedConsumables[type] = newCount;
    }

    public void ClearOwnedConsumables()
    {
        ownedConsumables.Clear();
    }

    public void SetConsumableCount(ConsumableType type, int amount)
    {
        // Unlike ModifyConsumableCount, this sets the amount as given, with no clamping.
        ownedConsumables[type] = amount;
    }

    public void SetConsumableCountFromResource(ResourceType res, int amount)
    {
        // The resource value is reinterpreted by its numeric value and accepted only if that
        // number is a defined ConsumableType member.
        ConsumableType consumable = (ConsumableType)res;
        if (System.Enum.IsDefined(typeof(ConsumableType), consumable))
        {
            SetConsumableCount(consumable, amount);
        }
        else
        {
            Logger.Error("ResourceType " + res + " is not ConsumableType");
        }
    }
}
