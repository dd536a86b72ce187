/*
 * Base for boosters that act on the player. Activate caches the scene's player and subscribes
 * CharacterDied to its death event, removing it first to avoid a double subscription.
 */
using UnityEngine;

public class PlayerBooster : Booster 
{
    protected BoostablePlayerCharacter player;

    public override void Activate()
    {
        base.Activate();

        player = SceneSingletonRequireExisting<IngameController>.Instance.Player;

        player.OnDeathListeners -= CharacterDied;
        player.OnDeathListeners += CharacterDied;
    }
}
