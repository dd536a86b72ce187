/*
 * Bundles game modifiers into one consumable effect that can be switched on and off against a
 * GameModifierController. AddModifier records a paired add and remove action per modifier, and
 * Activate and Deactivate replay them.
 */
using System;
using System.Collections.Generic;

public class Consumable
{
    private readonly List<Action<GameModifierController>> addModifiers = new List<Action<GameModifierController>>();
    private readonly List<Action<GameModifierController>> removeModifiers = new List<Action<GameModifierController>>();

    public Consumable AddModifier(IGameModifier modifier)
    {
        if (modifier == null)
        {
            Logger.Error("Tried to add null modifier!");
            return this;
        }

        // Both closures capture the same modifier instance, so Deactivate removes exactly the
        // object Activate added, in the order the modifiers were registered.
        addModifiers.Add(controller => controller.AddModifier(modifier));
        removeModifiers.Add(controller => controller.RemoveModifier(modifier));

        return this;
    }

    public virtual void Activate(GameModifierController controller)
    {
        foreach (var modifierFunc in addModifiers)
            modifierFunc(controller);
    }

    public virtual void Deactivate(GameModifierController controller)
    {
        foreach (var modifierFunc in removeModifiers)
            modifierFunc(controller);
    }
}
