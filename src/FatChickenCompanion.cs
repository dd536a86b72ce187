/*
 * A companion that, on a timer, rises above the player target and crashes down, clearing enemies
 * around where it lands. CheckActivationTime first waits initializationTime, then primaryAttribute
 * after each flight, and the clock stops while a flight runs. DoingFlightSequence is read by
 * FatChickenCompanionMover to suspend normal movement. Fall drives the mover down for at least
 * three frames until grounded, or stops at minHeight without an impact; either way Cleanup resumes
 * running.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(FatChickenCompanionMover))]
public class FatChickenCompanion : RunningCompanion
{
	[Header("FatChickenCompanion")]
	public float riseUpHeight = 5f;

	public float riseUpOffsetHorizontal = -5f;

	/// <summary>
	/// Passed as 1/riseUpTime to MoveToPositionIgnoringZ; 3 gives 0.333.
	/// </summary>
	public float riseUpTime = 3f;

	public float fallSpeed = 100f;

	public float damageRadius = 30f;

	public Vector3 damageOffset = Vector3.zero;

	public string fallAnimation;

	public string impactAnimation;

	[FMODUnity.EventRef]
	public string chickenLandAudio;

	public float shakeTime;

	public Vector3 spatialShakeForces = Vector3.zero;

	public Vector3 spatialShakeSpeeds = Vector3.one;

	public Vector2 angularShakeForce = Vector2.zero;

	public float initializationTime = 2f;

	public ParticleSystem[] landParticles;

	public bool DoingFlightSequence { get; protected set; }

	public override void StartRunning()
	{
		base.StartRunning();
		DoingFlightSequence = false;
		StartCoroutine(CheckActivationTime());
	}

	protected IEnumerator CheckActivationTime()
	{
		float currentTime = initializationTime;
		while (true)
		{
			while (currentTime > 0f)
			{
				if (!DoingFlightSequence)
				{
					currentTime -= Time.deltaTime;
				}
				yield return null;
			}
			yield return StartCoroutine(DoFlightSequence());
			// Every wait after the first uses primaryAttribute seconds.
			currentTime = primaryAttribute;
		}
	}

	protected IEnumerator DoFlightSequence()
	{
		DoingFlightSequence = true;
		yield return StartCoroutine(RiseUp());
		yield return StartCoroutine(Fall());
		DoingFlightSequence = false;
	}

	protected IEnumerator RiseUp()
	{
		float heightOffset = riseUpHeight;
		yield return StartCoroutine(UtilityFunctions.MoveToPositionIgnoringZ(base.transform, base.transform.position, SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.targetTransform, 1f / riseUpTime, heightOffset * Vector3.up + riseUpOffsetHorizontal * Vector3.right));
	}

	protected IEnumerator Fall()
	{
		PlayAnimation(fallAnimation);
		bool impactAfterFalling = true;
		// Forces at least three fall steps, so a grounded flag left over from before the fall
		// cannot end it at once.
		int minFallCycles = 3;
		IsGrounded = false;
		do
		{
			(mover as FatChickenCompanionMover).Fall(fallSpeed);
			// Reaching minHeight ends the fall with no particles, shake or damage.
			if (base.transform.position.y <= minHeight)
			{
				impactAfterFalling = false;
				break;
			}
			yield return null;
			minFallCycles--;
		}
		while (!IsGrounded || minFallCycles > 0);
		if (impactAfterFalling)
		{
			yield return StartCoroutine(Impact());
		}
		Cleanup();
	}

	protected IEnumerator Impact()
	{
		UtilityFunctions.OptionalPlayParticles(landParticles);
		SoundManager<GameSoundManager>.instance.PlaySoundOnce(chickenLandAudio);
		SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.shakeController.Shake(spatialShakeForces, angularShakeForce.x, shakeTime, spatialShakeSpeeds, angularShakeForce.y);
		PlayAnimation(impactAnimation, fade: false);
		UtilityFunctions.DestroyEnemiesAroundArea(this, base.transform.position + damageOffset, damageRadius);
		// Fall calls Cleanup after the impact, so Run starts once after a landing.
		yield break;
	}

	protected void Cleanup()
	{
		// The state is set to Jumping before Run restarts.
		CurrentState = OwnSideRunningBattleEntity.CharacterState.Jumping;
		StartCoroutine(Run());
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		Gizmos.matrix = Matrix4x4.identity;
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(base.transform.position + damageOffset, damageRadius);
	}
}
