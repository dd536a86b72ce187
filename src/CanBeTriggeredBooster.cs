using UnityEngine;

/// <summary>
/// A booster driven by its trigger. A lasting skill reports its end through EndSkill; a skill that
/// spawns things places them at GetRespawnPosition.
/// </summary>
public class CanBeTriggeredBooster : Booster
{
    public virtual void EndSkill()
    {
    }

    /// <summary>
    /// By default the booster's own place, on the hero or the boss.
    /// </summary>
    protected virtual bool GetRespawnPosition(out Vector3 pos)
    {
        pos = transform.position;
        return true;
    }
}
