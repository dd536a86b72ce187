using UnityEngine;

/// <summary>
/// An effect stuck on a battle entity, such as frozen visuals: it sits on the entity until the
/// entity dies, then comes off and goes back to the pool.
/// </summary>
public class BattleEntityAttachObject : MonoBehaviour
{
    public ParticleSystem[] battleEntityDiedParticles;

    protected BattleEntity attachedBattleEntity;

    public virtual void Attach(BattleEntity ent)
    {
        attachedBattleEntity = ent;
        transform.parent = ent.transform;
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(true);
        ent.OnBeforeDeathListeners -= EntityDying;
        ent.OnBeforeDeathListeners += EntityDying;
    }

    protected void EntityDying(BattleEntity ent, BattleEntity.DamageSourceType reason, BattleEntity from)
    {
        AttachedEntityDied();
        Detach(ent);
    }

    protected virtual void AttachedEntityDied()
    {
        RemoveListeners();
    }

    public virtual void Detach(BattleEntity ent)
    {
        UtilityFunctions.OptionalPlayParticles(battleEntityDiedParticles);
        transform.parent = null;
        RemoveListeners();
        BattleEntityAttachObject self = this;
        ObjectPool.Return(ref self);
    }

    protected void RemoveListeners()
    {
        if (attachedBattleEntity != null)
        {
            attachedBattleEntity.OnBeforeDeathListeners -= EntityDying;
        }
    }
}
