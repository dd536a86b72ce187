/*
 * While the chicken is in its flight sequence, normal movement is skipped; Fall moves it straight
 * down by speed × deltaTime through the controller.
 */
using UnityEngine;

public class FatChickenCompanionMover : RunningCompanionMover
{
	protected override void MoveCharacter(Vector3 move)
	{
		if (!(entity as FatChickenCompanion).DoingFlightSequence)
		{
			base.MoveCharacter(move);
		}
	}

	public void Fall(float speed)
	{
		ctrl.Move(Vector3.down * speed * Time.deltaTime);
		SetForceDepth();
	}
}
