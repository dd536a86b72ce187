/*
 * When its dying sequence starts, the weapon damages the player inside a sphere of explodeRadius
 * centred on its position plus explodeOffset. The editor gizmo draws that same sphere.
 */
using UnityEngine;

public class BossExplodeWeapon : PhysicFlyingWeapon
{
    [Header("ExplodeEntity")]
    public float explodeRadius = 1f;
    public Vector3 explodeOffset = Vector3.zero;

    public override void StartDyingSequence(BattleEntity.DamageSourceType reason, BattleEntity from)
    {
        base.StartDyingSequence(reason, from);

        UtilityFunctions.DamagePlayerAroundArea(this, transform.position + explodeOffset, explodeRadius);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.7f,0.5f,0.4f);
        Gizmos.DrawWireSphere(transform.position + explodeOffset, explodeRadius);
    }
}
