/*
 * Companion that follows the player or the boss, depending on its side, and ignores all damage.
 * Each frame it checks for gaps, walls and low height to jump on its own, and clamps its height at
 * minHeight. An optional CompanionAction receives its attributes, pause and resume calls, and can
 * hide the base walk, jump and landing animations by making them null. Grounded, wall and roof
 * state, along with the extra vertical jump force, come from the IRunningMover on the same object.
 */
using UnityEngine;
using System.Collections;
using Spine;

[RequireComponent(typeof(RunningCompanionMover))]
public class RunningCompanion : OwnSideRunningBattleEntity, IBoosterAttributeReceiver, ITogglableCompanionLogic {
	[Header("RunningCompanion")]
	public CompanionAction companionAction;
	/// <summary>
	/// Teleport thresholds in world units, used by CheckForLeftBehind and RelocateCompanionToHero.
	/// </summary>
	protected float distanceToTeleport = 80;
	protected float distanceToTeleportTo = 20;
	protected float reJumpHeight = -1.7f;
	protected float upForce;
	protected float primaryAttribute = 1f;
	protected float secondaryAttribute = 1f;

	protected Transform target;
	protected bool jumping;
	protected bool allowBounce;

	protected bool logicActive;

	protected override string GetFirstJumpAnimation() {
		// Returning null while the action overrides animation leaves the action's own animation
		// playing.
		return companionAction != null && companionAction.IsActionOverridingAnimation ? null : base.GetFirstJumpAnimation();
	}

	protected override string GetSecondJumpAnimation() {
		return companionAction != null && companionAction.IsActionOverridingAnimation ? null : base.GetSecondJumpAnimation();
	}

	protected override string GetLandingAnimation() {
		return companionAction != null && companionAction.IsActionOverridingAnimation ? null : base.GetLandingAnimation();
	}

	protected override string GetWalkAnimation() {
		return companionAction != null && companionAction.IsActionOverridingAnimation ? null : base.GetWalkAnimation();
	}

	public virtual void SetAttributes(float primary, float secondary, float tertiary, float quaternary) {
		primaryAttribute = primary;
		secondaryAttribute = secondary;
		// quaternary is truncated to an int for damage; tertiary is only passed on to the action.
		damage = (int)quaternary;
		if (companionAction != null) {
			companionAction.SetAttributes(primary, secondary, tertiary, quaternary);
		}
	}

	public override bool IsTouchingRoof {
		get {
			return ((IRunningMover)mover).IsTouchingRoof;
		}
	}

	public override bool IsTouchingWall {
		get {
			return ((IRunningMover)mover).IsTouchingWall;
		}
	}

	public override void StartRunning() {
		base.StartRunning();
		if (sidedWith == Side.Player) {
			BoostablePlayerCharacter player = IngameController.Instance.Player;
			// Removing before adding keeps a repeated StartRunning from subscribing the handler
			// twice.
			player.OnBeforeDeathListeners -= FollowCharacterDied;
			player.OnBeforeDeathListeners += FollowCharacterDied;
			FollowTarget(player.transform);
		} else if (sidedWith == Side.Enemy) {
			BossEntity enemy = IngameController.Instance.BossInstance;
			enemy.OnBeforeDeathListeners -= FollowCharacterDied;
			enemy.OnBeforeDeathListeners += FollowCharacterDied;
			FollowTarget(enemy.transform);
		}
		if (companionAction != null) {
			companionAction.AfterActionAnimationCleanupHandler = AfterActionAnimationCleanup;
			companionAction.Activate(this);
		}
	}

	public void FollowTarget(Transform t) {
		target = t;
	}

	#region implemented abstract members of BattleEntity

	/// <summary>
	/// Always refuses damage and reports none taken, so companions cannot be hurt by hits.
	/// </summary>
	public override bool TakeDamage(int dmg, BattleEntity source, DamageSourceType sourceType, WeaponHitPosition hitPosition = null) {
		return false;
	}

	public override void StartDyingSequence(DamageSourceType reason, BattleEntity from) {

	}

	#endregion

	protected virtual void AfterActionAnimationCleanup() {
		// Running restarts after the action only when not mid-jump; the landing path handles the
		// other case.
		if (CurrentState != CharacterState.Jumping) {
			StartCoroutine(Run());
		}
	}

	public override void Bounce(Vector3 force) {
		if (!allowBounce) {
			return;
		}
		base.Bounce(force);
	}

	protected virtual void FollowCharacterDied(BattleEntity entity, DamageSourceType reason, BattleEntity from) {
		StartDyingSequence(reason, from);
	}

	#region overridden_from_running_behaviour

	protected override void Update() {
		// Dead, carried or not yet moving companions skip both the automatic actions and the base
		// update.
		if (VitalityStatus != EntityVitalityStatus.Alive || CurrentState == CharacterState.Carried || !mover.MovingStarted) {
			return;
		}
		CheckForAction();
		base.Update();
	}

	protected virtual void CheckForAction() {
		// Jumps when airborne, not already jumping, and no ground lies within 10 units below the
		// mover center, which catches walking off a ledge.
		if (!IsGrounded && !jumping && !Physics.Raycast(mover.Center, Vector3.down, 10, 1 << LayerMask.NameToLayer("GroundLayer"))) {
			StartCoroutine(Jump());
		}
		if (IsTouchingWall || transform.position.y < reJumpHeight) {
			// While already jumping, the jump force is set again, so touching a wall or falling
			// below reJumpHeight keeps pushing it upward instead of starting a second jump.
			if (jumping) {
				((IRunningMover)mover).SetAdditionalForceY(jumpForce);
			} else {
				StartCoroutine(Jump());
			}
		}
		// Hard floor: any position below minHeight is snapped back up to it.
		if (transform.position.y < minHeight) {
			Vector3 pos = transform.position;
			pos.y = minHeight;
			transform.position = pos;
		}
	}

	protected IEnumerator CheckForLeftBehind() {
		while (true) {
			// Fires when the companion is more than distanceToTeleport units past the target
			// toward positive x; e.g. target x 0 and companion x 100 give -100 < -80. Checked
			// every 3 seconds.
			if (target.transform.position.x - transform.position.x < -distanceToTeleport) {
				RelocateCompanionToHero();
			}
			yield return new WaitForSeconds(3f);
		}
	}

	protected virtual void RelocateCompanionToHero() {
		// Places the companion distanceToTeleportTo units toward positive x from the target.
		transform.position = target.transform.position + Vector3.right * distanceToTeleportTo;
	}

	protected override void TouchedGround() {
		base.TouchedGround();
		// Clearing the flag on touchdown lets CheckForAction start fresh jumps again.
		jumping = false;
	}

	public override IEnumerator Land() {
		yield return StartCoroutine(base.Land());
	}

	public override IEnumerator Jump() {
		// Setting the flag first stops CheckForAction from starting an overlapping jump while the
		// base jump runs.
		jumping = true;

		yield return StartCoroutine(base.Jump());
		((IRunningMover)mover).SetAdditionalForceY(jumpForce);
	}

	#endregion

	#region ITogglableCompanionLogic

	public virtual void ResumeLogic() {
		// Toggles the component's enabled state as well as the action, unlike ResumeEntity and
		// PauseEntity, which only forward to the base and the action.
		enabled = true;
		logicActive = true;
		if (companionAction != null) {
			companionAction.Resume();
		}
	}

	public virtual void PauseLogic() {
		logicActive = false;
		enabled = false;
		if (companionAction != null) {
			companionAction.Pause();
		}
	}

	public override void PauseEntity() {
		base.PauseEntity();
		if (companionAction != null) {
			companionAction.Pause();
		}
	}

	public override void ResumeEntity() {
		base.ResumeEntity();
		if (companionAction != null) {
			companionAction.Resume();
		}
	}

	public CompanionAction Action {
		get {
			return companionAction;
		}
	}

	#endregion
}
