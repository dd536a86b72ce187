/*
 * Drives an entity horizontally only: each time the base mover asks for an x force, it returns one
 * sized to close the gap between this entity and a cached target's x plus offset.x.
 * UtilityFunctions scales the force from the player's current move speed, up to
 * maxSpeedMultiplier, at distanceToUseMaxSpeedMultiplier. StartMoving caches the target and turns
 * following on, while the other public methods swap the target or toggle following. The y force is
 * always zero.
 */
using UnityEngine;

public class FollowingBattleEntityMover : BattleEntityMover
{
	[Header("FollowingBattleEntityMover")]
	public float			distanceToUseMaxSpeedMultiplier = 5f;
	public float			maxSpeedMultiplier = 1.6f;
	public Vector3			offset;
	
	protected Transform		cachedTargetTransform;
	protected bool			following;
		
	#region LIFECYCLE
		
	public override void StartMoving()
	{
		base.StartMoving();
		
		// A later SetTargetTranform call replaces this target, but calling StartMoving again
		// resets it to the player target.
		cachedTargetTransform = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.GetTargetTransform();
		
		following = true;
	}
	
	#endregion
	#region OVERRIDE
	
	protected override float GetForceX()
	{
		if (following) return CalculateNeededForceToFollowTarget(SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.CurrentActualMoveSpeedInSeconds, offset.x);
		
		return 0f;
	}

	protected override float GetForceY()
	{
		return 0f;
	}
	
	#endregion
	#region FUNCTIONS
	
	protected virtual float CalculateNeededForceToFollowTarget(float speed, float offs)
	{
		// The flag is checked again so that direct calls while paused also return zero.
		if (following) {
			// This is the signed gap to close. For example, target x 10, own x 4 and offs -2 give
			// 4, a push to the right.
			float x = cachedTargetTransform.position.x - cachedTransform.position.x + offs;
				
			return UtilityFunctions.CalculateSmoothFollowForce(speed, x, maxSpeedMultiplier, distanceToUseMaxSpeedMultiplier);
		}
	
		return 0f;
	}
	
	public virtual void SetTargetTranform(Transform targetTransfrom)
	{
		cachedTargetTransform = targetTransfrom;
	}
	
	public virtual void PauseFollowing()
	{
		following = false;
	}
	
	public virtual void ResumeFollowing()
	{
		following = true;
	}

	#endregion
}
