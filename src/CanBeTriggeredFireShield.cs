/*
 * Runs a shield whose EnableShield switches between a spawn and a despawn sequence. Spawning flips
 * the follower's x offset to the other side, makes the player invincible and plays the spawn
 * animation, then the active idle loop. Despawning plays the despawn animation, then the normal
 * idle loop, restores the offset saved in WakeUp and clears invincibility. Activate pregenerates
 * six of resourceToSpawn. SpawnFireBall fires one leftward from the player with damage from
 * currentAttributes[3].
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CanBeTriggeredFireShield : CanBeTriggeredShieldBooster {
    
    [Header("FireShield")]
    public FlyingWeapon resourceToSpawn;
    public FlyingWeapon resourceToSpawnNormal;
    public float spawnArcDirection;
    public float timeToEnableCollectable = 0.5f;
    public float spawnArcAngle = 30;
    public Vector2 spawnStrengthMinMax = new Vector2(30, 50);
    public string spawnAnimationName = string.Empty;
    public string despawnAnimationName = string.Empty;
    public string activeIdleAnimationName = string.Empty;//啟動狀態開的idle animation
    public string normalIdleAnimationName = string.Empty;//預設狀態開的idle animation
    private float originOffsetX;
    float bulletSpeed=40;

    public override void WakeUp(GameObject attachedNode)
    {
        base.WakeUp(attachedNode);
        // The offset is saved once here so DespawnSequence can restore the exact value.
        originOffsetX = follower.offset.x;
    }

    protected override IEnumerator EnableShield(bool enable)
    {
        if (enable)
        {
            StartCoroutine(SpawnSequence());
            // Enabling does not wait for the spawn animation, while disabling below waits for the
            // whole despawn.
            yield return null;
        }
        else
        {
            yield return StartCoroutine(DespawnSequence());
        }
    }

    IEnumerator SpawnSequence()
    {
        // Negation moves the follower to the mirrored side, e.g. 2 becomes -2. Running it twice
        // without a despawn in between flips it back.
        follower.offset.x = -follower.offset.x;

        player.Invincible = true;

        // Without a spawn animation name, the idle animation is left unchanged, but invincibility
        // and the offset flip still apply.
        if (!string.IsNullOrEmpty(spawnAnimationName))
        {
            SkeletonAnimation anime =follower.animationTarget;
            UtilityFunctions.PlayAnimation(anime, spawnAnimationName);
            while (anime.IsPlaying(spawnAnimationName))
            {
                yield return null;
            }

            UtilityFunctions.PlayAnimation(anime, activeIdleAnimationName, true);
        }
        DebugUtil.Warn("ShieldSpawn");
    }

    IEnumerator DespawnSequence()
    {
        if (!string.IsNullOrEmpty(despawnAnimationName))
        {
            SkeletonAnimation anime = follower.animationTarget;
            UtilityFunctions.PlayAnimation(anime, despawnAnimationName);
            while (anime.IsPlaying(despawnAnimationName))
            {
                yield return null;
            }

            UtilityFunctions.PlayAnimation(anime, normalIdleAnimationName, true);
        }

        follower.offset.x = originOffsetX;
        player.Invincible = false;
        DebugUtil.Warn("ShieldDespawn"); 


    }

    public override void Activate()
    {
        base.Activate();
        SceneSingleton<PrespawnHandler>.Instance.Pregenerate(resourceToSpawn, 6);

    }

    /// <summary>
    /// 產生火球
    /// </summary>
    protected void SpawnFireBall()
    {
        FlyingWeapon flyingWeapon = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(resourceToSpawn, player.transform.position);
        flyingWeapon.transform.position = player.transform.position;
        flyingWeapon.damage = (int)currentAttributes[3];
        // The velocity is bulletSpeed along negative x, 40 units leftward, passed with the
        // weapon's current parent.
        flyingWeapon.ShootToDirection(bulletSpeed*Vector3.left, flyingWeapon.transform.parent);

    }

}
