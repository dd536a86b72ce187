/*
 * Shows visual feedback for powerups and lengthens their duration. Each StartSkill adds
 * currentAttributes[0] to the in-game powerup duration bonus. It also subscribes this booster to
 * powerup activation and deactivation events. Every collection plays the magic book animation once
 * above the attached node. A counter of active powerups keeps the player effect visible from the
 * first activation until the count drops back to zero. Both animations are reparented to the
 * in-game controller while shown, then returned under this object.
 */
using UnityEngine;
using System.Collections;

public class CanBeTriggeredPowerUpBooster : CanBeTriggeredBooster
{
	public FollowTarget magicBookAnimation;
	public string activeAnimationName;

	//In-Game Player Effect
	public FollowTarget effectAnimation;
	public string effectActiveAnimationName;

	/// <summary>
	/// Transform of the node passed to WakeUp; the magic book follows it.
	/// </summary>
	protected Transform target;
	/// <summary>
	/// Number of currently active powerups; the player effect is shown while it is above zero.
	/// </summary>
	protected int currentActivatedPowerup;

	public override void WakeUp(GameObject attachedNode)
	{
		base.WakeUp(attachedNode);
		currentActivatedPowerup = 0;
		target = attachedNode.transform;
	}

	public override void StartSkill(params object[] items)
	{
		base.StartSkill(items);
		// The bonus is added on every call, so repeated skills stack it.
		SceneSingletonRequireExisting<IngameController>.Instance.PowerupDurationExtra += currentAttributes[0];
		// Removing before adding keeps at most one subscription of each handler, however often
		// StartSkill runs.
		SceneSingleton<PowerupController>.Instance.PowerupActivatedListeners -= PowerupCollected;
		SceneSingleton<PowerupController>.Instance.PowerupActivatedListeners += PowerupCollected;
		SceneSingleton<PowerupController>.Instance.PowerupDeactivatedListeners -= PowerupDeactived;
		SceneSingleton<PowerupController>.Instance.PowerupDeactivatedListeners += PowerupDeactived;
	}

	protected void PowerupCollected(Powerup powerup)
	{
		StartCoroutine(ShowEffectAnimationSequence());
		currentActivatedPowerup++;
		// Only the change from zero to one attaches the effect; further powerups just raise the
		// count.
		if (currentActivatedPowerup == 1)
		{
			// Reparented to the controller so it stays in the scene while following the player.
			effectAnimation.transform.parent = SceneSingletonRequireExisting<IngameController>.Instance.transform;
			effectAnimation.gameObject.SetActive(true);
			effectAnimation.followTarget = SceneSingletonRequireExisting<IngameController>.Instance.Player.transform;
			UtilityFunctions.PlayAnimation(effectAnimation.animationTarget, effectActiveAnimationName, true, 0.3f);
		}
	}

	protected void PowerupDeactived(Powerup powerup)
	{
		// A deactivation can arrive without a matching collection, so the count stops at zero.
		currentActivatedPowerup = Mathf.Max(0, currentActivatedPowerup - 1);
		if (currentActivatedPowerup <= 0)
		{
			// Put back under this object and made to follow it, ready for the next first
			// activation.
			effectAnimation.transform.parent = transform;
			effectAnimation.gameObject.SetActive(false);
			effectAnimation.followTarget = transform;
		}
	}

	protected IEnumerator ShowEffectAnimationSequence()
	{
		magicBookAnimation.transform.parent = SceneSingletonRequireExisting<IngameController>.Instance.transform;
		magicBookAnimation.gameObject.SetActive(true);
		magicBookAnimation.followTarget = target;
		UtilityFunctions.PlayAnimation(magicBookAnimation.animationTarget, activeAnimationName, false, 0.3f);
		// Polled once per frame until the non-looping animation finishes.
		while (magicBookAnimation.animationTarget.IsPlaying(activeAnimationName))
		{
			yield return null;
		}
		magicBookAnimation.transform.parent = transform;
		magicBookAnimation.gameObject.SetActive(false);
		magicBookAnimation.followTarget = transform;
	}
}
