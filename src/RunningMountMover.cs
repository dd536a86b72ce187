/*
 * Horizontal force for a mount: normal following while its mount state is Idle, and otherwise a
 * smooth chase of the player's target transform at the player's current speed plus the stored
 * extra x force, with zero force while touching a wall.
 */
using UnityEngine;

public class RunningMountMover : RunningCompanionMover {
	protected Transform cachedTargetTransformMounting;

	public override void StartMoving() {
		base.StartMoving();
		// The target transform is cached once here, so StartMoving must run before GetForceX is
		// used in a non-idle mount state.
		cachedTargetTransformMounting = IngameController.Instance.playerTarget.GetTargetTransform();
	}

	protected override float GetForceX() {
		RunningMount mount = (RunningMount)entity;
		var mountState = mount.mountFunctionality.CurrentState;

		switch (mountState) {
		case BasicMountFunctionality.MountState.Idle:
			return base.GetForceX();
		default:
			float distance = cachedTargetTransformMounting.position.x - cachedTransform.position.x;
			float targetSpeed = IngameController.Instance.playerTarget.CurrentActualMoveSpeedInSeconds;
			// Touching a wall cancels all horizontal force instead of pushing into it.
			return ctrl.IsTouchingWall
				? 0
				: ctrl.additionalForce.x + UtilityFunctions.CalculateSmoothFollowForce(targetSpeed, distance, maxSpeedMultiplier, distanceToUseMaxSpeedMultiplier);
		}
	}
}
