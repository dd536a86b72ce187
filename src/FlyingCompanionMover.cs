/*
 * Adds vertical bobbing: the height target starts at a random point within ±variance of
 * baseHeightTarget, sweeps at heightTargetChangeRate per second and reverses at each bound.
 */
using UnityEngine;

public class FlyingCompanionMover : CompanionMover
{
	[Header("FlyingCompanionMover")]
	public float baseHeightTarget = 10f;

	public float baseHeightTargetVariance = 4f;

	public float heightSpeed = 1f;

	public float heightTargetChangeRate = 1f;

	protected float currentHeightPhase;

	protected float currentHeightTarget;

	public override void StartMoving()
	{
		base.StartMoving();
		currentHeightTarget = baseHeightTarget + Random.Range(-baseHeightTargetVariance, baseHeightTargetVariance);
		currentHeightPhase = 1f;
	}

	protected override void Update()
	{
		base.Update();
		currentHeightTarget += currentHeightPhase * heightTargetChangeRate * Time.deltaTime;
		// With base 10, variance 4 and rate 1, a target starting at 12 reaches 14 after 2 s, is
		// clamped there, then heads back down toward 6.
		if (Mathf.Abs(currentHeightTarget - baseHeightTarget) >= baseHeightTargetVariance)
		{
			currentHeightTarget = Mathf.Clamp(currentHeightTarget, baseHeightTarget - baseHeightTargetVariance, baseHeightTarget + baseHeightTargetVariance);
			currentHeightPhase = -currentHeightPhase;
		}
	}

	protected override float GetForceY()
	{
		CompanionAction action = (entity as ITogglableCompanionLogic).Action;
		if (action != null && action.IsActionOverridingMovement)
		{
			return action.GetForceY();
		}
		float target = currentHeightTarget - base.transform.position.y;
		// Eases toward the height target, with a multiplier of 1.5 applied over the variance
		// distance.
		return UtilityFunctions.CalculateSmoothFollowForce(heightSpeed, target, 1.5f, baseHeightTargetVariance);
	}
}
