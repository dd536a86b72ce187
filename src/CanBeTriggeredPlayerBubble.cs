/*
 * Turns the follower into a one-shot rescue for the player. StartSkill registers a damage
 * mitigator on the player, and that mitigator cancels out-of-screen damage. While the mitigator
 * runs, two coroutines work in parallel. The rescue coroutine flies the saver to the player,
 * carries them back, then removes the mitigator. The cooldown coroutine pauses the trigger for
 * currentAttributes[0] seconds. Both coroutines reset canActive when they finish, and so does
 * Activate, which also records the saver's scale so it can be restored after the rescue.
 */
using System.Collections;
using UnityEngine;

public class CanBeTriggeredPlayerBubble : CanBeTriggeredFollowerSpawner
{
	[Header("Bubble")]
	public SaverLogic saverLogic;

	[FMODUnity.EventRef]
	public string wallBubbleActivationAudio;

	public SkeletonAnimation animationTarget;

	public float scaleOnRescue = 2f;

	public float scaleBackToNormalTime = 2f;

	protected float originalScale = 1f;

	/// <summary>
	/// Offset from index that gives the free mitigator key chosen in StartSkill;
	/// PlayerRescueSequence later uses the same sum to remove that entry.
	/// </summary>
	protected int indexAddition;

	public int index = 999;
	
	public override void Activate()
	{
		base.Activate();
		// Only the x component is read; the rescue restores a uniform scale from it.
		originalScale = saverLogic.transform.localScale.x;
		canActive = true;
	}

	public override void StartSkill(params object[] items)
	{
		base.StartSkill(items);
		if (!canActive)
		{
			return;
		}
		// Search upward from index for the first unused key. For example, with index 999 and key
		// 999 already taken, indexAddition becomes 1 and the key 1000 makes the method return
		// without registering.
		indexAddition = 0;
		while (player.DamageMitigators.ContainsKey(index + indexAddition))
		{
			indexAddition++;
		}
		if (index + indexAddition >= 1000)
		{
			return;
		}
		player.DamageMitigators.Add(index + indexAddition, delegate(BattleEntity ent, ref int damage, BattleEntity fromEntity, BattleEntity.DamageSourceType dtype)
		{
			SavePlayer(ent, ref damage, fromEntity, dtype);
		});
		// Blocks re-registration until a rescue or cooldown sets canActive back to true.
		canActive = false;
	}

	protected void SavePlayer(BattleEntity ent, ref int damage, BattleEntity fromEntity, BattleEntity.DamageSourceType dtype)
	{
		// While paused, out-of-screen damage passes through unchanged.
		if (isPaused)
		{
			return;
		}
		if (dtype == BattleEntity.DamageSourceType.OutOfScreen)
		{
			// A second out-of-screen hit during a rescue still has its damage zeroed but starts no
			// new sequences.
			if (saverLogic.CurrentState != SaverLogic.RescueState.OnRescue)
			{
				StartCoroutine(PlayerRescueSequence());
				StartCoroutine(CoolDownSequence());
			}
			damage = 0;
		}
	}

	protected IEnumerator PlayerRescueSequence()
	{
		follower.Disabled = true;
		// Scale-up runs alongside the approach rather than being awaited.
		StartCoroutine(UtilityFunctions.ScaleTo(saverLogic.transform, saverLogic.transform.localScale, new Vector3(scaleOnRescue, scaleOnRescue, scaleOnRescue), 100f));
		yield return StartCoroutine(saverLogic.GoToRescue(player));
		// Each saver step is awaited in turn: reach the player, rescue, then release.
		UtilityFunctions.PlayAnimation(player.AnimationTarget, player.secondJumpAnimation, true, 0.3f);
		yield return StartCoroutine(saverLogic.RescuePlayer());
		yield return StartCoroutine(saverLogic.LetGoOfPlayer());
		StartCoroutine(UtilityFunctions.ScaleTo(saverLogic.transform, saverLogic.transform.localScale, new Vector3(originalScale, originalScale, originalScale), 1f / scaleBackToNormalTime));
		follower.Disabled = false;
		// Removes the key chosen in StartSkill, so the next StartSkill can register again.
		player.DamageMitigators.Remove(index + indexAddition);
		canActive = true;
	}

	protected IEnumerator CoolDownSequence()
	{
		canActive = false;
		// The trigger stays paused for the whole cooldown, so no new activation arrives in that
		// time.
		trigger.PauseCaculateTriggerCondition();
		float timer = 0f;
		while (timer < currentAttributes[0])
		{
			timer += Time.deltaTime;
			yield return null;
		}
		trigger.ResumeCaculateTriggerCondition(false);
		canActive = true;
	}
}
