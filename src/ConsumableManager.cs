/*
 * Tracks which consumables are active and applies or removes their modifiers through one shared
 * GameModifierController. Initialize registers the built-in consumables at construction.
 * ActivateConsumable moves one into the active table and calls its Activate, while
 * DeactivateConsumable and Clear take consumables out and call Deactivate. The active table is
 * keyed by type, so each type can be active at most once.
 */
using System.Collections.Generic;

public class ConsumableManager
{
    private readonly GameModifierController                   modifierController;
    private readonly Dictionary<ConsumableType, Consumable> consumables      = new Dictionary<ConsumableType, Consumable>();
    /// <summary>
    /// Holds the instance that was activated for each type, which may be a caller-supplied custom
    /// one, so deactivation undoes that same object.
    /// </summary>
    private readonly Dictionary<ConsumableType, Consumable> activeConsumables = new Dictionary<ConsumableType, Consumable>();

    public ConsumableManager(GameModifierController modifierController)
    {
        this.modifierController = modifierController;
        // Initialize runs after the controller is stored; it only fills the registry and activates
        // nothing.
        Initialize();
    }

    public IEnumerable<ConsumableType> GetAllActiveConsumables()
    {
        return activeConsumables.Keys;
    }

    public int GetActiveConsumablesAmount()
    {
        return activeConsumables.Count;
    }

    public bool IsConsumableActive(ConsumableType type)
    {
        return activeConsumables.ContainsKey(type);
    }

    /// <summary>
    /// A custom consumable takes precedence over the registered one for that type. Activating a
    /// type that is already active returns before any analytics or modifier change, so modifiers
    /// are never applied twice.
    /// </summary>
    public void ActivateConsumable(ConsumableType type, Consumable custom = null)
    {
        if (activeConsumables.ContainsKey(type))
            return;

        SceneSingleton<WeldarixAnalytics>.Instance.Consumable(type, "Active");
        if (custom != null)
        {
            activeConsumables.Add(type,custom);
            custom.Activate(modifierController);
        }
        else if (consumables.ContainsKey(type))
        {
            activeConsumables.Add(type, consumables[type]);
            consumables[type].Activate(modifierController);
            Logger.Log("Activated consumable " + type);
        }
        else
        {
            Logger.Error("No consumable implementation available for " + type);
        }
    }

    public void DeactivateConsumable(ConsumableType type)
    {
        if (!activeConsumables.ContainsKey(type))
            return;

        SceneSingleton<WeldarixAnalytics>.Instance.Consumable(type, "Deactive");
        Logger.Log("Deactivated consumable " + type);
        var consumable = activeConsumables[type];
        // The entry is removed before Deactivate runs, so the type already reports as inactive
        // while its modifiers are being removed.
        activeConsumables.Remove(type);
        consumable.Deactivate(modifierController);
    }

    public void Clear()
    {
        // Unlike DeactivateConsumable, this sends no analytics event and logs nothing.
        foreach (var consumable in activeConsumables)
            consumable.Value.Deactivate(modifierController);
        activeConsumables.Clear();
    }

    private void Initialize()
    {
        // Add your consumables here!
        Consumable dashBoost = new Consumable()
            .AddModifier(new AttachModifiersAtHeroSpawn("start_dash", true));
        consumables.Add(ConsumableType.dashBoostConsumable, dashBoost);

        Consumable deathDashBoost = new Consumable()
            .AddModifier(new AttachModifiersAtHeroSpawn("death_dash", true));
        consumables.Add(ConsumableType.deathDashBoostConsumable, deathDashBoost);

        Consumable cardBoost = new Consumable()
            .AddModifier(new CardsLevelModifier(1));
        consumables.Add(ConsumableType.cardBoostConsumable, cardBoost);

        Consumable shieldBoost = new Consumable();
        shieldBoost.AddModifier(new AttachModifiersAtHeroSpawn("junior_shield", false));
        consumables.Add(ConsumableType.shieldBoostConsumable, shieldBoost);

        Consumable attackBossBoost = new Consumable();
        attackBossBoost.AddModifier(new AttachModifiersAtHeroSpawn("attack_boss", false));
        consumables.Add(ConsumableType.attackBossBoostConsumable, attackBossBoost);

        Consumable damageBoost = new Consumable();
        damageBoost.AddModifier(new DamageRateModifier(0.05f));
        consumables.Add(ConsumableType.damageBoostConsumable, damageBoost);
    }
}
