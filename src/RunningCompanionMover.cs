/*
 * Moves a companion through a CharacterControllerModule. Frames with upward motion are written
 * straight to the transform, and all other frames go through the controller. Extra forces stored
 * in the controller are updated each physics step, and vertical force comes from the companion's
 * action when that action overrides movement.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterControllerModule))]
public class RunningCompanionMover : CompanionMover, IRunningMover {
	protected CharacterControllerModule ctrl;

	protected override void Awake() {
		base.Awake();
		ctrl = GetComponent<CharacterControllerModule>();
	}

	#region IRunningMover implementation

	protected override void MoveCharacter(Vector3 move) {
		// Any frame with positive y moves the transform directly, including its x part, and the
		// controller gets a zero move, so upward frames skip the controller's collision handling.
		if (move.y > 0) {
			transform.position += move; //dont apply this to hack for jump
			move = Vector3.zero;
		}
		ctrl.Move(move);
		SetForceDepth();
	}

	protected virtual void FixedUpdate() {
		// Forces change only after movement has started and while the entity allows movement;
		// inside FixedUpdate, Time.deltaTime returns the fixed step.
		if (MovingStarted && entity.Moverable) {
			UpdateForces(Time.deltaTime);
		}
	}

	protected virtual void UpdateForces(float dt) {
		ctrl.UpdateAdditionalForceY(dt);
		ctrl.UpdateAdditionalForceX(dt);
	}

	protected override float CalculateNeededForceToFollowTarget(float speed, float offs) {
		// The stored extra x force is added on top of the base follow force.
		return base.CalculateNeededForceToFollowTarget(speed, offs) + ctrl.additionalForce.x;
	}

	protected override float GetForceY() {
		ITogglableCompanionLogic action = entity as ITogglableCompanionLogic;
		if (action != null) {
			// An action that overrides movement supplies the vertical force; otherwise it is the
			// controller's stored extra y force, set by the jump logic.
			if (action.Action != null && action.Action.IsActionOverridingMovement) {
				return action.Action.GetForceY();
			}
		}
		return ctrl.additionalForce.y;
	}

	public override Vector3 Center {
		get {
			// Center is the controller's center offset from the cached transform, used as the
			// ground ray origin.
			return cachedTransform.position + ctrl.center;
		}
	}

	#region implemented abstract members of IRunningMover

	public virtual void SetAdditionalForceX(float force) {
		ctrl.additionalForce.x = force;
	}

	public virtual void SetAdditionalForceY(float force) {
		ctrl.additionalForce.y = force;
	}

	public bool IsGrounded {
		get {
			return ctrl.isGrounded;
		}
	}

	public bool IsTouchingWall {
		get {
			return ctrl.IsTouchingWall;
		}
	}

	public bool IsTouchingRoof {
		get {
			return ctrl.IsTouchingRoof;
		}
	}

	public float Accelaration {
		get {
			return ctrl.acceleration;
		}
		set {
			ctrl.acceleration = value;
		}
	}

	public Vector2 AdditionalForce {
		get {
			return ctrl.additionalForce;
		}
		set {
			ctrl.additionalForce = value;
		}
	}

	#endregion

	#endregion
}
