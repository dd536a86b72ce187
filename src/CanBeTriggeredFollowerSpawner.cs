using UnityEngine;

/// <summary>
/// A triggered booster with a follower that stays beside the hero or the boss it is attached to;
/// the follower comes out on activation and again with each skill if it was put away.
/// </summary>
public class CanBeTriggeredFollowerSpawner : CanBeTriggeredBooster
{
    [Header("CanBeTriggeredFollowerSpawner")]
    public FollowTarget follower;
    public ParticleSystem[] particlesToScale;

    protected Transform followTarget;
    protected BoostablePlayerCharacter player;
    protected bool canActive;

    public override void WakeUp(GameObject attachedNode)
    {
        base.WakeUp(attachedNode);
        followTarget = attachedNode.transform;
    }

    public override void Activate()
    {
        base.Activate();
        player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        UtilityFunctions.ScaleParticles(followTarget.transform.localScale.x, particlesToScale);
        SpawnFollower();
    }

    public override void StartSkill(params object[] items)
    {
        base.StartSkill(items);
        SpawnFollower();
    }

    protected void SpawnFollower()
    {
        if (follower == null || (follower.gameObject.activeSelf && follower.followTarget == followTarget))
        {
            return;
        }
        PlaceFollower(follower, followTarget);
    }
}
