using System.Collections.Generic;

/// <summary>
/// Holds the game modifiers in force; adding one activates it and removing it deactivates it. A
/// modifier whose tag is already held is not added twice.
/// </summary>
public class GameModifierController
{
    private readonly List<IGameModifier> modifiers = new List<IGameModifier>();

    public void AddModifier(IGameModifier modifier)
    {
        if (modifiers.Exists(m => m.GetTag() == modifier.GetTag()))
        {
            return;
        }
        modifiers.Add(modifier);
        modifier.Activate();
    }

    public void RemoveModifier(IGameModifier modifier)
    {
        if (modifiers.Remove(modifier))
        {
            modifier.Deactivate();
        }
    }
}
