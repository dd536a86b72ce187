/*
 * Moves the hero through the base mover with two forces: horizontally the controller's additional
 * force plus a follow force toward the player target's x, vertically the additional force alone.
 * The base Update runs only while he is alive. FixedUpdate advances the controller's additional
 * force only once moving has started, the entity can move and he is alive. BounceStep advances
 * that force itself and moves by it. Every move, through the controller or straight on the
 * transform, ends with SetForceDepth.
 */
using UnityEngine;

/// <summary>
/// Runs the hero after the player target, with his additional force on top, through the character
/// controller. While he is not alive only the three bounce steps move him.
/// </summary>
[RequireComponent(typeof(CharacterControllerModule))]
public class PlayerCharacterMover : BattleEntityMover, IRunningMover
{
    /// <summary>
    /// Both values go unchanged to UtilityFunctions.CalculateSmoothFollowForce, together with the
    /// target's current speed and the x distance to it.
    /// </summary>
    [Header("PlayerCharacterMover")]
    public float maxSpeedMultiplier = 2f;
    public float distanceToUseMaxSpeedMultiplier = 3f;

    protected CharacterControllerModule ctrl;

    /// <summary>
    /// While false the hero moves without collisions.
    /// </summary>
    public bool ControllerEnabled { get; set; }

    protected override void Awake()
    {
        base.Awake();
        ctrl = GetComponent<CharacterControllerModule>();
        // Collisions are on by default; callers switch them off through the property.
        ControllerEnabled = true;
    }

    protected override void Update()
    {
        if (entity.VitalityStatus == BattleEntity.EntityVitalityStatus.Alive)
        {
            base.Update();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (MovingStarted && entity.Moverable && entity.VitalityStatus == BattleEntity.EntityVitalityStatus.Alive)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step length, so the force
            // changes by the same amount each physics step.
            ctrl.UpdateAdditionalForceY(Time.deltaTime);
            ctrl.UpdateAdditionalForceX(Time.deltaTime);
        }
    }

    protected override float GetForceX()
    {
        PlayerTarget target = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget;
        // Positive when the target is at larger x; for example, a target at x 10 and the hero at x
        // 7 give 3.
        float distance = target.GetTargetPosition().x - cachedTransform.position.x;
        return ctrl.additionalForce.x + UtilityFunctions.CalculateSmoothFollowForce(target.CurrentActualMoveSpeedInSeconds, distance, maxSpeedMultiplier, distanceToUseMaxSpeedMultiplier);
    }

    protected override float GetForceY()
    {
        return ctrl.additionalForce.y;
    }

    protected override void MoveCharacter(Vector3 move)
    {
        if (ControllerEnabled)
        {
            ctrl.Move(move);
        }
        else
        {
            // Moving the transform directly skips the controller's collision handling.
            cachedTransform.position += move;
        }
        // Runs after both branches, so depth is set however the hero moved.
        SetForceDepth();
    }

    public override Vector3 Center
    {
        // The controller's center is an offset from the hero's position.
        get { return cachedTransform.position + ctrl.center; }
    }

    public override float Radius
    {
        get { return ctrl.radius; }
    }

    #region Death bounce
    public void BounceRising()
    {
        BounceStep();
    }

    public void BounceFalling()
    {
        BounceStep();
    }

    public void BounceSliding()
    {
        BounceStep();
    }

    /// <summary>
    /// One frame of the death bounce: gravity and slowdown, then the move by the additional force
    /// alone.
    /// </summary>
    protected void BounceStep()
    {
        // A non-movable entity keeps both its force and its position for this frame.
        if (!entity.Moverable)
        {
            return;
        }
        ctrl.UpdateAdditionalForceY(Time.deltaTime);
        ctrl.UpdateAdditionalForceX(Time.deltaTime);
        // The cast sets z to 0; a force of (4, -10) with a 0.02 s step moves by (0.08, -0.2, 0).
        MoveCharacter((Vector3)ctrl.additionalForce * Time.deltaTime);
    }
    #endregion

    #region IRunningMover
    public bool IsGrounded
    {
        get { return ctrl.isGrounded; }
    }

    public bool IsTouchingWall
    {
        get { return ctrl.IsTouchingWall; }
    }

    public bool IsTouchingRoof
    {
        get { return ctrl.IsTouchingRoof; }
    }

    public Vector2 AdditionalForce
    {
        get { return ctrl.additionalForce; }
        set { ctrl.additionalForce = value; }
    }

    public float Accelaration
    {
        get { return ctrl.acceleration; }
        set { ctrl.acceleration = value; }
    }

    public void SetAdditionalForceX(float af)
    {
        // Only x changes; y keeps its current value.
        ctrl.additionalForce.x = af;
    }

    public void SetAdditionalForceY(float af)
    {
        ctrl.additionalForce.y = af;
    }
    #endregion
}
