/*
 * Spawns like its base class, then copies currentAttributes[1] into spellDurationTime when the
 * spawned object is a BossWitch; any other type is returned as spawned.
 */
using UnityEngine;

public class CanBeTriggeredBossWitchSpawner : CanBeTriggeredSpawnerSettleHeight {

    protected override Respawnable CreateRespawnable(Vector3 position)
    {
        Respawnable result = base.CreateRespawnable(position);
        BossWitch witch = result as BossWitch;

        if(witch != null)
        {
            witch.spellDurationTime = currentAttributes[1];
        }

        return result;
    }
}
