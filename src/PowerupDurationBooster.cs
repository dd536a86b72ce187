/*
 * On activation, adds the first attribute to the game's powerup duration bonus, once per Activate
 * call.
 */
using UnityEngine;

public class PowerupDurationBooster : FollowPlayerBooster
{
    public override void Activate()
    {
        base.Activate();

        SceneSingletonRequireExisting<IngameController>.Instance.PowerupDurationExtra += currentAttributes[0];
    }
}
