/*
 * Shield that freezes enemies touching its trigger collider. EnableShield shows or hides the
 * collider and subscribes the trigger handler. Each qualifying enemy is disarmed, gets pooled
 * freeze visuals attached and, if enabled, raises an EnemyFrozen game event.
 */
using UnityEngine;

public class IceShieldBooster : ShieldBooster 
{
    

    public BattleEntityAttachObject freezeVisuals;
    [Header("IceShieldBooster")]
    public bool broadCastFreezeEvent = true;
    public DelegateTriggerEvents shieldCollider;

    protected override void EnableShield(bool enable)
    {
        // The follower's horizontal offset flips sign on every call, whether enabling or
        // disabling.
        follower.offset.x = -follower.offset.x;
        shieldCollider.gameObject.SetActive(enable);
        if (enable)
        {
            // Unsubscribing before subscribing means repeated enabling leaves one handler.
            // Disabling leaves it subscribed, but the collider object is then inactive.
            shieldCollider.TriggerInListener -= onTriggerEnter;
            shieldCollider.TriggerInListener += onTriggerEnter;
        }
    }

    protected void onTriggerEnter(Collider coll)
    {
        if (!gameObject.activeSelf) { return; }

        ActiveBattleEntity ent = coll.GetComponent<ActiveBattleEntity>();
        // A collider on a child object is resolved through its direct parent's entity.
        if (ent == null && coll.transform.parent != null)
        {
            ent = coll.transform.parent.GetComponent<ActiveBattleEntity>();
        }

        if (ent == null)
        {
            return;
        }

        if (ent.OnSameSide(BattleEntity.Side.Player))
        {
            return;
        }

        FreezeEnemy(ent);
    }


    protected void FreezeEnemy(ActiveBattleEntity ent)
    {
        // Entities that are already disarmed, dead or buildings are skipped, so an enemy is frozen
        // and announced once while it stays disarmed.
        if (ent.IsDisarmed || ent.VitalityStatus != ActiveBattleEntity.VitalityState.Alive || ent.entityType == ActiveBattleEntity.EntityType.Building)
        {
            return;
        }

        ent.IsDisarmed = true;

        BattleEntityAttachObject vis = ObjectPool.Get<BattleEntityAttachObject>(freezeVisuals, false);
        vis.Attach(ent);

        if (broadCastFreezeEvent)
        {
            Singleton<EventController>.Instance.EventOccurred(GameEvent.EnemyFrozen);
        }
    }
}
