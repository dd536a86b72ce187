using System.Collections.Generic;

/// <summary>
/// While active, the level attaches the booster with this id to the hero when he spawns and
/// activates it; its trigger decides when it acts.
/// </summary>
public class AttachModifiersAtHeroSpawn : IGameModifier
{
    public static readonly List<AttachModifiersAtHeroSpawn> Attached = new List<AttachModifiersAtHeroSpawn>();

    public readonly string boosterId;

    public AttachModifiersAtHeroSpawn(string boosterId, bool activate)
    {
        this.boosterId = boosterId;
    }

    public string GetTag()
    {
        return "AttachAtHeroSpawn:" + boosterId;
    }

    public void Activate()
    {
        Attached.Add(this);
    }

    public void Deactivate()
    {
        Attached.Remove(this);
    }
}
