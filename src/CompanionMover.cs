/*
 * Horizontal follow movement for companions: StartMoving targets the followed entity's transform,
 * or the player's if there is none. GetForceX hands control to a companion action that overrides
 * movement. Otherwise it follows at the player target's actual speed, using an offset chosen by
 * whether the player is carried.
 */
using UnityEngine;

public class CompanionMover : FollowingBattleEntityMover
{
	[Header("CompanionMover")]
	public float horizontalOffsetFromHeroWhenRunning;

	public float horizontalOffsetFromHeroWhenCarried;

	public override void StartMoving()
	{
		base.StartMoving();
		OwnSideBattleEntity ownSideBattleEntity = entity as OwnSideBattleEntity;
		if (ownSideBattleEntity != null && ownSideBattleEntity.EntityFollowed != null)
		{
			cachedTargetTransform = ownSideBattleEntity.EntityFollowed.transform;
		}
		else
		{
			cachedTargetTransform = SceneSingletonRequireExisting<IngameController>.Instance.Player.transform;
		}
	}

	protected override float GetForceX()
	{
		CompanionAction action = (entity as ITogglableCompanionLogic).Action;
		if (action != null && action.IsActionOverridingMovement)
		{
			return action.GetForceX();
		}
		// The carried offset applies only in the Carried state; every other state uses the running
		// offset.
		float horizontalOffset = ((SceneSingletonRequireExisting<IngameController>.Instance.Player.CurrentState != OwnSideRunningBattleEntity.CharacterState.Carried) ? horizontalOffsetFromHeroWhenRunning : horizontalOffsetFromHeroWhenCarried);
		return CalculateNeededForceToFollowTarget(SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.CurrentActualMoveSpeedInSeconds, horizontalOffset);
	}
}
