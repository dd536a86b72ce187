/*
 * Picks forces for a builder companion from its CurrentBuilderState: normal following while idle,
 * a smooth chase of BuildingSpot.x at the player's current speed while going to build, and no
 * horizontal or vertical force while building.
 */
using UnityEngine;

public class RunningBuilderCompanionMover : RunningCompanionMover {
	protected override float GetForceX() {
		// The cast throws if this mover sits on an entity that is not a RunningBuilderCompanion.
		RunningBuilderCompanion builder = (RunningBuilderCompanion)entity;

		switch (builder.CurrentBuilderState) {
		case RunningBuilderCompanion.BuilderState.Idle:
			return base.GetForceX();
		case RunningBuilderCompanion.BuilderState.GoingToBuild:
			float distance = builder.BuildingSpot.x - transform.position.x;
			float targetSpeed = IngameController.Instance.playerTarget.CurrentActualMoveSpeedInSeconds;
			// A positive distance means the spot lies toward positive x, and the follow force
			// closes that gap.
			return UtilityFunctions.CalculateSmoothFollowForce(targetSpeed, distance, maxSpeedMultiplier, distanceToUseMaxSpeedMultiplier);
		default:
			return 0;
		}
	}

	protected override float GetForceY() {
		RunningBuilderCompanion builder = (RunningBuilderCompanion)entity;
		// Zeroing vertical force keeps the pinned companion from drifting up or down while it
		// builds.
		if (builder.CurrentBuilderState == RunningBuilderCompanion.BuilderState.Building) {
			return 0f;
		}
		return base.GetForceY();
	}
}
