using UnityEngine;

/// <summary>
/// A booster whose follower keeps beside the hero while it runs.
/// </summary>
public class FollowPlayerBooster : Booster
{
    [Header("FollowPlayerBooster")]
    public FollowTarget follower;

    protected BoostablePlayerCharacter player;

    public override void Activate()
    {
        base.Activate();
        player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        player.OnDeathListeners -= CharacterDied;
        player.OnDeathListeners += CharacterDied;
        PlaceFollower(follower, player.transform);
    }

    public override void Deactivate()
    {
        follower.gameObject.SetActive(false);
        base.Deactivate();
    }
}
