/*
 * An obstacle entity that can bounce the player. On trigger entry it finds a BattleEntity on the
 * collider or on the collider's parent, ignores entities on its own side, and defers the handling
 * to the end of the frame. If both are alive, it remembers the entity. With bouncePlayer set and
 * the entity being the player, or the player's mount, a running entity that is airborne gets the
 * jump animation and a bounce, and a grounded one gets the cross animation. Death awards score and
 * dispatches events unless the entity left the screen.
 */
using System.Collections;
using UnityEngine;
using Spine;

public class JumpBattleEntity : BattleEntity
{
    public JumpBattleEntity.EntityType entityType;

    [Header("ActiveBattleEntity")]
    public PlayAnimationOnTriggerEnter attackAnimationHandler;

    public bool bouncePlayer;

    public int scoreFromDestroying;

    public Collider colliderToDisableOnDeath;

    public GameEvent[] eventsToDispatchOnDeath;

    protected PlayerCharacter target;

    protected bool weaponUsed;

    public Vector3 pushForce = new Vector3(0f, 10f, 0f);

    [Header("jump")]
    public string jumpAnimation;
    public string crossAnimation;

    public IngameCollectables scoreType = IngameCollectables.Enemy;

    //AUDIO
    [FMODUnity.EventRef]
    public string bounceCharacterAudio;

    private BattleEntity ent;

    public override void WakeUp()
    {
        base.gameObject.SetActive(true);
        base.WakeUp();
        // Per-life state is reset on each wake. ent is cleared so that an entity from a previous
        // life is never bounced.
        target = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        this.IsDisarmed = false;
        if (this.colliderToDisableOnDeath != null)
        {
            this.colliderToDisableOnDeath.enabled = true;
        }
        this.ShowVisuals(true);
        weaponUsed = false;

        ent = null;
    }

    public override void StartDyingSequence(BattleEntity.DamageSourceType reason, BattleEntity from)
    {
    }

    public override void Die(BattleEntity.DamageSourceType reason, BattleEntity from = null)
    {
        base.Die(reason, from);
        // Deaths from leaving the screen give no score and dispatch no events.
        if (reason != BattleEntity.DamageSourceType.OutOfScreen)
        {
            if (this.scoreFromDestroying > 0)
            {
                SceneSingletonRequireExisting<IngameController>.Instance.ResourceCollected(this.scoreType, this.scoreFromDestroying);
            }
            if (this.eventsToDispatchOnDeath != null)
            {
                for (int i = 0; i < this.eventsToDispatchOnDeath.Length; i++)
                {
                    Singleton<EventController>.Instance.EventOccurred(this.eventsToDispatchOnDeath[i]);
                }
            }
        }
    }


#region COLLISION



protected IEnumerator DeferredCollision (BattleEntity ent, Collider coll) {
    // Handling waits until the end of the frame, so the alive checks see the states left after
    // that frame's other updates.
    yield return new WaitForEndOfFrame();
    CollidedWithBattleEntity(ent, coll);
}

protected virtual void OnTriggerEnter(Collider coll)
{
    BattleEntity ent = coll.GetComponent<BattleEntity>();
    // This covers colliders that sit on a child of the entity.
    if (ent == null && coll.transform.parent != null)
    {
        ent = coll.transform.parent.GetComponent<BattleEntity>();
    }
    if (ent == null)
    {
        return;
    }
    if (ent.OnSameSide(this.sidedWith))
    {
        return;
    }
            
    StartCoroutine (DeferredCollision (ent, coll));
}

protected virtual void CollidedWithBattleEntity(BattleEntity ent, Collider coll)
{
    if (this.CanInteractWith(ent))
    {
        this.ent = ent;

        // The entity qualifies if it is the player itself, or, while the player is mounted, any
        // entity whose parent holds a PlayerCharacter among its children.
        if (this.bouncePlayer && ent != null && 
           (ent.GetComponent<PlayerCharacter>() != null || 
			(SceneSingletonRequireExisting<IngameController>.Instance.Player.IsMounted && ent.transform.parent != null && ent.transform.parent.GetComponentInChildren<PlayerCharacter>() != null)))
        {
            OwnSideRunningBattleEntity entity = ent as OwnSideRunningBattleEntity;
            // If the cast fails, nothing more happens, although this.ent has already been set.
            if (entity == null)
            {
                return;
            }
            // A bounce is tried only in the air, and BounceCharacter also rejects carried
            // characters.
            if (entity.IsGrounded == false)
            {
                UtilityFunctions.PlayAnimation(this.AnimationTarget, jumpAnimation, false, 0.3f);
                this.BounceCharacter(entity);
            }
            else
            {
                UtilityFunctions.PlayAnimation(this.AnimationTarget, crossAnimation, false, 0.3f);
            }
        }
    }
}
#endregion


    public override void Respawn()
    {
        base.Respawn();
        UtilityFunctions.PlayAnimation(AnimationTarget, "idle", true, 0.3f);
    }

    void BoundPlayer(Spine.AnimationState state, int trackIndex, Spine.Event e) {
        // This reacts only to Spine events whose name is exactly "jump".
        if (e.Data.name != "jump") return;

        if (bouncePlayer && ent != null) {
            OwnSideRunningBattleEntity entity = ent as OwnSideRunningBattleEntity;
            if (entity != null) 
                BounceCharacter(entity);
        }
    }

    protected virtual bool CanInteractWith(BattleEntity ent)
    {
        return this.VitalityStatus == BattleEntity.EntityVitalityStatus.Alive && ent.VitalityStatus == BattleEntity.EntityVitalityStatus.Alive;
    }

    protected virtual void BounceCharacter(OwnSideRunningBattleEntity p)
    {
        // Grounded or carried characters are never bounced, so the event, push and sound all need
        // a free airborne character.
        if (p.IsGrounded || p.CurrentState == OwnSideRunningBattleEntity.CharacterState.Carried)
        {
            return;
        }
        Singleton<EventController>.Instance.EventOccurred(GameEvent.PlayerBounced);
        p.Bounce(this.pushForce);
        SoundManager<GameSoundManager>.instance.PlaySoundOnce(this.bounceCharacterAudio);
    }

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
}
