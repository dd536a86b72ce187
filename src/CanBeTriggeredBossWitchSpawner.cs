using UnityEngine;

/// <summary>
/// Sets the witch's spell duration from currentAttributes[1] when the spawned object is a
/// BossWitch.
/// </summary>
public class CanBeTriggeredBossWitchSpawner : CanBeTriggeredSpawnerSettleHeight {

    protected override Respawnable CreateRespawnable(Vector3 position)
    {
        BossWitch result = base.CreateRespawnable(position) as BossWitch;

        if(result != null)
        {
            result.spellDurationTime = currentAttributes[1];
        }

        return result;
    }
}
