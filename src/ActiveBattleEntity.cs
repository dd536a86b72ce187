using System.Collections;
using UnityEngine;

/// <summary>
/// An enemy-side entity in the level: it hurts what runs into it, can be stomped when it is a
/// stompable melee enemy, and gives score and events when it is destroyed.
/// </summary>
public class ActiveBattleEntity : BattleEntity
{
    public enum EntityType
    {
        StompableMelee,
        UnStompableMelee,
        Rocket,
        Hovering,
        Building,
        Harmless,
        Weapon,
        Boss,
        HitBossWeapon,
        UnDefined
    }

    /// <summary>
    /// Another name for the vitality values, used by the boosters.
    /// </summary>
    public static class VitalityState
    {
        public const EntityVitalityStatus Alive = EntityVitalityStatus.Alive;
    }

    [Header("ActiveBattleEntity")]
    public EntityType entityType = EntityType.UnDefined;
    public int scoreFromDestroying;
    public IngameCollectables scoreType = IngameCollectables.Enemy;
    public GameEvent[] eventsToDispatchOnDeath;
    public Vector3 pushForce = new Vector3(0f, 30f, 0f);

    public override void WakeUp()
    {
        base.WakeUp();
        IsDisarmed = false;
    }

    protected virtual void OnTriggerEnter(Collider coll)
    {
        BattleEntity ent = coll.GetComponent<BattleEntity>();
        if (ent == null && coll.transform.parent != null)
        {
            ent = coll.transform.parent.GetComponent<BattleEntity>();
        }
        if (ent == null || ent.OnSameSide(sidedWith))
        {
            return;
        }
        StartCoroutine(DeferredCollision(ent, coll));
    }

    /// <summary>
    /// Handles the collision at the end of the frame instead of inside the physics callback.
    /// </summary>
    protected IEnumerator DeferredCollision(BattleEntity ent, Collider coll)
    {
        yield return new WaitForEndOfFrame();
        CollidedWithBattleEntity(ent, coll);
    }

    /// <summary>
    /// A runner falling onto a stompable enemy bounces off and kills it; otherwise an armed enemy
    /// deals its damage.
    /// </summary>
    protected virtual void CollidedWithBattleEntity(BattleEntity ent, Collider coll)
    {
        if (VitalityStatus != EntityVitalityStatus.Alive || ent.VitalityStatus != EntityVitalityStatus.Alive)
        {
            return;
        }
        OwnSideRunningBattleEntity runner = ent as OwnSideRunningBattleEntity;
        if (entityType == EntityType.StompableMelee && runner != null && !runner.IsGrounded
            && runner.GetForce().y <= 0f && runner.transform.position.y > transform.position.y)
        {
            runner.Bounce(pushForce);
            Singleton<EventController>.Instance.EventOccurred(GameEvent.PlayerBounced);
            TakeDamage(ent.damage, ent, DamageSourceType.EnemyDefault);
            return;
        }
        if (!IsDisarmed && damage > 0)
        {
            ent.TakeDamage(damage, this, damageType);
        }
    }

    /// <summary>
    /// A hit from the hero's side counts toward the combo.
    /// </summary>
    public override bool TakeDamage(int dmg, BattleEntity source, DamageSourceType sourceType, WeaponHitPosition hitPosition = null)
    {
        ComboController combo = FindObjectOfType<ComboController>();
        if (combo != null && source != null && source.OnSameSide(Side.Player) && VitalityStatus == EntityVitalityStatus.Alive && dmg > 0)
        {
            combo.OnHit(this, dmg);
        }
        return base.TakeDamage(dmg, source, sourceType, hitPosition);
    }

    public override void Die(DamageSourceType reason, BattleEntity from)
    {
        base.Die(reason, from);
        if (reason == DamageSourceType.OutOfScreen)
        {
            return;
        }
        IngameController ingame = SceneSingletonRequireExisting<IngameController>.Instance;
        if (scoreFromDestroying > 0)
        {
            ingame.ResourceCollected(scoreType, scoreFromDestroying);
        }
        if (eventsToDispatchOnDeath != null)
        {
            foreach (GameEvent e in eventsToDispatchOnDeath)
            {
                Singleton<EventController>.Instance.EventOccurred(e);
            }
        }
        ingame.ActiveBattleEntityDied(this, reason, from);
    }
}
