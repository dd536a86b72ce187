using UnityEngine;

/// <summary>
/// A snowball: the hero it hits is frozen into a snowman for freezeDuration, or kept frozen longer
/// if he already is one. Its own hits never thaw him.
/// </summary>
public class Snowball : FlyingWeapon
{
    [Header("Snowball")]
    public float freezeDuration = 2f;
    public SkeletonAnimation snowManPrototype;

    protected override void HitEntity(BattleEntity ent)
    {
        PlayerCharacter player = ent as PlayerCharacter;
        if (player != null && !player.Invincible)
        {
            if (player.CurrentState == OwnSideRunningBattleEntity.CharacterState.Freeze)
            {
                player.RefreshFreezeTime();
            }
            else
            {
                player.StartFreezeSequence(freezeDuration, ObjectPool.Get(snowManPrototype, false));
            }
        }
        base.HitEntity(ent);
    }
}
