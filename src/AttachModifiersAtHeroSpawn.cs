using System.Collections.Generic;

/// <summary>
/// While active, the level attaches the booster with this id to the hero when he spawns, and
/// activates it at once when activate is set.
/// </summary>
public class AttachModifiersAtHeroSpawn : IGameModifier
{
    public static readonly List<AttachModifiersAtHeroSpawn> Attached = new List<AttachModifiersAtHeroSpawn>();

    public readonly string boosterId;
    public readonly bool activate;

    public AttachModifiersAtHeroSpawn(string boosterId, bool activate)
    {
        this.boosterId = boosterId;
        this.activate = activate;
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
