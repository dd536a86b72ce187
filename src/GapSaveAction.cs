using System.Collections;
using UnityEngine;

/// <summary>
/// The gap saver's action: while it is ready, a fall into a gap costs the hero nothing. The saver
/// flies to him, carries him along with the player target for at least its flightExtendTime and
/// until there is ground under him, sets him down, and clears the enemies around the landing. It is
/// ready again attributes[0] seconds later.
/// </summary>
public class GapSaveAction : CompanionAction
{
    public Vector3 holdOffset = new Vector3(0f, 2f, 0f);
    public float minFlySpeed = 20f;
    public float carryHeight = 8f;

    protected GapSaver saver;
    protected BoostablePlayerCharacter player;
    protected bool saving;
    protected float readyTime;
    protected Vector3 moveTarget;

    public override void Activate(BattleEntity owner)
    {
        base.Activate(owner);
        saver = owner as GapSaver;
        player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        player.DamageMitigators[GetInstanceID()] = PreventGapDamage;
    }

    protected void PreventGapDamage(BattleEntity ent, ref int damage, BattleEntity fromEntity, BattleEntity.DamageSourceType dtype)
    {
        if (dtype != BattleEntity.DamageSourceType.Gap || owner == null || !owner.gameObject.activeInHierarchy)
        {
            return;
        }
        if (!saving && (paused || Time.time < readyTime))
        {
            return;
        }
        damage = 0;
        if (!saving)
        {
            StartCoroutine(SaveSequence());
        }
    }

    protected IEnumerator SaveSequence()
    {
        saving = true;
        player.IsReservedForCarrying = true;
        player.MakeCharacterCarried(true);
        IsActionOverridingMovement = true;
        IsActionOverridingAnimation = true;
        owner.PlayAnimation(saver.saverAnimation, true);
        moveTarget = player.transform.position + holdOffset;
        while (DistanceToTarget() > 0.5f)
        {
            moveTarget = player.transform.position + holdOffset;
            yield return null;
        }
        PlayerTarget target = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget;
        float carried = 0f;
        while (carried < saver.flightExtendTime || !Physics.Raycast(player.transform.position + Vector3.up * 40f, Vector3.down, 80f, 1 << LayerMask.NameToLayer("GroundLayer")))
        {
            carried += Time.deltaTime;
            moveTarget = new Vector3(target.GetTargetPosition().x, Mathf.Max(carryHeight, owner.transform.position.y), owner.transform.position.z);
            player.transform.position = owner.transform.position - holdOffset;
            yield return null;
        }
        player.MakeCharacterCarried(false);
        player.IsReservedForCarrying = false;
        UtilityFunctions.DestroyEnemiesAroundArea(player, player.transform.position, saver.landingAreaDamageRadius);
        readyTime = Time.time + attributes[0];
        saving = false;
        FinishAction();
    }

    protected float DistanceToTarget()
    {
        Vector3 delta = moveTarget - owner.transform.position;
        delta.z = 0f;
        return delta.magnitude;
    }

    public override float GetForceX()
    {
        return Velocity().x;
    }

    public override float GetForceY()
    {
        return Velocity().y;
    }

    /// <summary>
    /// Flies toward the move target at carrySpeed times the run speed, without overshooting it.
    /// </summary>
    protected Vector3 Velocity()
    {
        Vector3 delta = moveTarget - owner.transform.position;
        delta.z = 0f;
        float speed = Mathf.Max(minFlySpeed, SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.CurrentActualMoveSpeedInSeconds * saver.carrySpeed);
        if (Time.deltaTime <= 0f || delta.magnitude <= speed * Time.deltaTime)
        {
            return Time.deltaTime > 0f ? delta / Time.deltaTime : Vector3.zero;
        }
        return delta.normalized * speed;
    }
}
