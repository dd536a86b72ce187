/*
 * Before passing the shot on to FlyingWeapon, finds the closest living opposing entity within
 * seekRange that lies in front of the velocity. If there is one, the velocity is turned toward it
 * at the same speed. z is zeroed in both steps, so aiming stays in the x-y plane.
 */
using UnityEngine;

/// <summary>
/// A straight shot, such as an arrow: when shot it turns toward the nearest living entity of the
/// other side within seekRange in front of it.
/// </summary>
public class DirectHitWeapon : FlyingWeapon
{
    [Header("DirectHitWeapon")]
    public float seekRange = 30f;

    public override void ShootToDirection(Vector3 velocity, Transform parent)
    {
        BattleEntity target = FindTarget(velocity);
        if (target != null)
        {
            Vector3 toTarget = target.transform.position - transform.position;
            toTarget.z = 0f;
            // Speed is kept. For example, a velocity of (-40, 0, 0) aimed at an offset of (-30,
            // 40) becomes (-24, 32, 0).
            velocity = toTarget.normalized * velocity.magnitude;
        }
        base.ShootToDirection(velocity, parent);
    }

    protected BattleEntity FindTarget(Vector3 direction)
    {
        // Player-side shots scan the enemy and boss layers; all others scan the player layer.
        int mask = sidedWith == Side.Player ? LayerMask.GetMask("EnemyLayer", "Boss") : LayerMask.GetMask("PlayerLayer");
        BattleEntity nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (Collider coll in Physics.OverlapSphere(transform.position, seekRange, mask))
        {
            BattleEntity ent = coll.GetComponent<BattleEntity>();
            // A collider on a child object finds its entity on the parent, one level up only.
            if (ent == null && coll.transform.parent != null)
            {
                ent = coll.transform.parent.GetComponent<BattleEntity>();
            }
            if (ent == null || ent.OnSameSide(sidedWith) || ent.VitalityStatus != EntityVitalityStatus.Alive)
            {
                continue;
            }
            Vector3 toEntity = ent.transform.position - transform.position;
            toEntity.z = 0f;
            // A positive dot product keeps only entities in front of the shot. The strict < keeps
            // the first-found entity when distances tie.
            if (Vector3.Dot(toEntity, direction) > 0f && toEntity.magnitude < nearestDistance)
            {
                nearest = ent;
                nearestDistance = toEntity.magnitude;
            }
        }
        return nearest;
    }
}
