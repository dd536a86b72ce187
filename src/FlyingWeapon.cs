using UnityEngine;

/// <summary>
/// A thrown or shot weapon: it flies with the velocity it was shot with, falls by its gravity and
/// leaves the level when its life time is over.
/// </summary>
public class FlyingWeapon : Weapon
{
    [Header("FlyingWeapon")]
    public float gravity;
    public float lifeTime = 5f;

    protected Vector3 velocity;
    protected float flownTime;
    protected bool flying;

    public override void WakeUp()
    {
        base.WakeUp();
        flying = false;
        flownTime = 0f;
    }

    public virtual void ShootToDirection(Vector3 velocity, Transform parent)
    {
        transform.parent = parent;
        this.velocity = velocity;
        flownTime = 0f;
        flying = true;
    }

    protected virtual void Update()
    {
        if (!flying || paused || VitalityStatus != EntityVitalityStatus.Alive)
        {
            return;
        }
        Fly(Time.deltaTime);
        flownTime += Time.deltaTime;
        if (flownTime >= lifeTime)
        {
            flying = false;
            Die(DamageSourceType.OutOfScreen, null);
        }
    }

    protected virtual void Fly(float deltaTime)
    {
        velocity += Vector3.down * (gravity * deltaTime);
        transform.position += velocity * deltaTime;
    }
}
