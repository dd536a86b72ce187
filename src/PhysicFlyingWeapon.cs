using UnityEngine;

/// <summary>
/// A flying weapon moved by its rigidbody, gravity included; it goes off when it comes down on the
/// ground.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class PhysicFlyingWeapon : FlyingWeapon
{
    public override void ShootToDirection(Vector3 velocity, Transform parent)
    {
        base.ShootToDirection(velocity, parent);
        rb.velocity = velocity;
    }

    protected override void Fly(float deltaTime)
    {
    }

    protected override void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("GroundLayer"))
        {
            StartDyingSequence(DamageSourceType.Unknown, null);
            return;
        }
        base.OnTriggerEnter(coll);
    }
}
