/*
 * After the base spawn, treats the last spawned object as a BossHammerRocket and sets its disable
 * time from currentAttributes[1].
 */
using UnityEngine;

public class CanBeTriggeredDropToGroundHammerRocketSpawner : CanBeTriggeredDropToGroundSpawner {

    public override void StartSkill(params object[] items)
    {
        base.StartSkill(items);

        BossHammerRocket hammer = spawnedObjects[spawnedObjects.Count - 1] as BossHammerRocket;

        hammer.SetDisableTime(currentAttributes[1]);
    }

}
