/*
 * A flying mover with a random offset, chosen on each StartMoving within ±offsetRandomVarianceX/Y.
 * The offset is added to the horizontal follow distance and to the height target.
 */
using UnityEngine;

public class GapSaverMover : FlyingCompanionMover
{
	[Header("GapSaverMover")]
	public float offsetRandomVarianceX;

	public float offsetRandomVarianceY;

	protected Vector2 offSettedPosition;

	public override void StartMoving()
	{
		base.StartMoving();
		SetRandomPosition();
	}

	private void SetRandomPosition()
	{
		offSettedPosition.x = Random.Range(-offsetRandomVarianceX, offsetRandomVarianceX);
		offSettedPosition.y = Random.Range(-offsetRandomVarianceY, offsetRandomVarianceY);
	}

	protected override float GetForceX()
	{
		CompanionAction action = (entity as ITogglableCompanionLogic).Action;
		if (action != null && action.IsActionOverridingMovement)
		{
			return action.GetForceX();
		}
		float horizontalOffset = ((SceneSingletonRequireExisting<IngameController>.Instance.Player.CurrentState != OwnSideRunningBattleEntity.CharacterState.Carried) ? horizontalOffsetFromHeroWhenRunning : horizontalOffsetFromHeroWhenCarried);
		// Example: target x 50, own x 45, offset 2 and random −1 give a distance of 6, followed at
		// the player target's speed.
		float distanceX = cachedTargetTransform.position.x - base.transform.position.x + horizontalOffset + offSettedPosition.x;
		float currentActualMoveSpeedInSeconds = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.CurrentActualMoveSpeedInSeconds;
		return UtilityFunctions.CalculateSmoothFollowForce(currentActualMoveSpeedInSeconds, distanceX, maxSpeedMultiplier, distanceToUseMaxSpeedMultiplier);
	}

	protected override float GetForceY()
	{
		CompanionAction action = (entity as ITogglableCompanionLogic).Action;
		if (action != null && action.IsActionOverridingMovement)
		{
			return action.GetForceY();
		}
		// The random y shifts the bobbing target, so the companion bobs around its own level.
		float target = currentHeightTarget - base.transform.position.y + offSettedPosition.y;
		return UtilityFunctions.CalculateSmoothFollowForce(heightSpeed, target, 1.5f, baseHeightTargetVariance);
	}
}
