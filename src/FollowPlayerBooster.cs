using UnityEngine;

/// <summary>
/// A booster whose follower keeps beside the hero while it runs.
/// </summary>
public class FollowPlayerBooster : PlayerBooster
{
    [Header("FollowPlayerBooster")]
    public FollowTarget follower;

    public override void Activate()
    {
        base.Activate();
        PlaceFollower(follower, player.transform);
    }

    public override void Deactivate()
    {
        follower.gameObject.SetActive(false);
        base.Deactivate();
    }
}
