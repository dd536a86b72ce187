/*
 * A running companion that leaves and dies after its action has finished throwCount times.
 * StartRunning resets the count and subscribes AfterThrow to the action's cleanup event once. When
 * the count is reached, LeaveSence moves it 100 units left and the same distance up over leaveTime
 * seconds, then starts dying.
 */
using System;
using System.Collections;
using UnityEngine;

public class DeadRunningCompanion : RunningCompanion
{
	private Vector3 leavetraget;

	public float leaveTime;

	private float leaveSpeed;

	public int throwCount = 1;

	protected int nowThrowCount;

	public override void StartRunning()
	{
		nowThrowCount = 0;
		base.StartRunning();
		ResumeEntity();
		if (companionAction != null)
		{
			companionAction.AfterActionAnimationCleanupHandler -= AfterThrow;
			companionAction.AfterActionAnimationCleanupHandler += AfterThrow;
		}
	}

	protected void AfterThrow()
	{
		nowThrowCount++;
		if (nowThrowCount >= throwCount)
		{
			StartCoroutine(LeaveSence());
		}
	}

	public override void StartDyingSequence(BattleEntity.DamageSourceType reason, BattleEntity source)
	{
		// Only a living companion starts dying, so a second call does nothing.
		if (VitalityStatus != BattleEntity.EntityVitalityStatus.Alive)
		{
			return;
		}
		// Zombie is set before coroutines stop, so a call made during dying returns at the guard.
		VitalityStatus = BattleEntity.EntityVitalityStatus.Zombie;
		StopAllCoroutines();
		BeforeDeathListenersEvent(reason, source);
		StartCoroutine(DyingSequence(reason, source));
	}

	private void leaveSetting()
	{
		leavetraget = base.transform.position + Vector3.left * 100f;
		// For example, a leaveTime of 2 gives 50 units per second on each axis.
		leaveSpeed = 100f / leaveTime;
	}

	private IEnumerator LeaveSence()
	{
		leaveSetting();
		// Pausing the entity keeps its normal movement from fighting the scripted drift.
		PauseEntity();
		while (base.transform.position.x > leavetraget.x)
		{
			base.transform.Translate(Vector3.left * leaveSpeed * Time.deltaTime, Space.World);
			base.transform.Translate(Vector3.up * leaveSpeed * Time.deltaTime, Space.World);
			yield return null;
		}
		StartDyingSequence(BattleEntity.DamageSourceType.Unknown, null);
	}
}
