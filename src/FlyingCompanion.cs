/*
 * A companion that flies, cannot be damaged and ignores outside forces; its motion comes from
 * FlyingCompanionMover. SetAttributes keeps the first two values, casts the fourth to damage, and
 * passes all four to the action. StartRunning plays the flying animation and activates the action,
 * and Fly runs again after every action cleanup. PauseLogic and ResumeLogic toggle the component,
 * and ResumeLogic starts the run again.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(FlyingCompanionMover))]
public class FlyingCompanion : OwnSideBattleEntity, IBoosterAttributeReceiver, ITogglableCompanionLogic
{
	[Header("FlyingCompanion")]
	public CompanionAction companionAction;

	public string flyingAnimation;

	public string saverAnimation;

	protected bool logicActive;

	protected float primaryAttribute = 1f;

	protected float secondaryAttribute = 1f;

	public virtual CompanionAction Action => companionAction;

	public virtual void SetAttributes(float primary, float secondary, float tertiary, float quaternary)
	{
		primaryAttribute = primary;
		secondaryAttribute = secondary;
		// The cast truncates, so 12.9 becomes 12.
		damage = (int)quaternary;
		if (companionAction != null)
		{
			companionAction.SetAttributes(primary, secondary, tertiary, quaternary);
		}
	}

	public override void StartRunning()
	{
		base.StartRunning();
		StartCoroutine(Fly());
		if (companionAction != null)
		{
			// Removing before adding keeps a single subscription across repeated StartRunning
			// calls.
			companionAction.AfterActionAnimationCleanupHandler -= AfterActionAnimationCleanup;
			companionAction.AfterActionAnimationCleanupHandler += AfterActionAnimationCleanup;
			companionAction.Activate(this);
		}
	}

	public override bool TakeDamage(int dmg, BattleEntity source, DamageSourceType sourceType, WeaponHitPosition hitPosition = null)
	{
		// Always false, and no damage is applied.
		return false;
	}

	protected virtual void AfterActionAnimationCleanup()
	{
		StartCoroutine(Fly());
	}

	protected virtual IEnumerator Fly()
	{
		if (flyingAnimation != null)
		{
			PlayAnimation(flyingAnimation, fade: true, 0.3f);
		}
		yield break;
	}

	protected virtual IEnumerator Saver()
	{
		if (saverAnimation != null)
		{
			PlayAnimation(saverAnimation, fade: true, 0.3f);
		}
		yield break;
	}

	public override void AddForce(Vector3 force, ForceMode mode = ForceMode.Impulse)
	{
	}

	public override void SetForce(Vector3 force)
	{
	}

	public override Vector3 GetForce()
	{
		return Vector3.zero;
	}

	public virtual void ResumeLogic()
	{
		base.enabled = true;
		logicActive = true;
		StartRunning();
	}

	public virtual void PauseLogic()
	{
		logicActive = false;
		base.enabled = false;
	}

	public override void PauseEntity()
	{
		base.PauseEntity();
		if (companionAction != null)
		{
			companionAction.Pause();
		}
	}

	public override void ResumeEntity()
	{
		base.ResumeEntity();
		if (companionAction != null)
		{
			companionAction.Resume();
		}
	}
}
