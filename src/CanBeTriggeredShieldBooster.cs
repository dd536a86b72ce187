/*
 * Grows a follower with each kill until a limit is reached, then raises a timed shield. StartSkill
 * counts one kill per call, but only while no shield is up and the player is alive. UpdateScale
 * interpolates the follower's size from minScale toward maxScale by the ratio of kills to the
 * limit. When the limit is reached, ShieldSequence flickers the target and enables the shield
 * through the subclass's EnableShield for currentAttributes[0] seconds, or until the player stops
 * being alive. It then resets the kills and shrinks the follower back.
 */
using UnityEngine;
using System.Collections;

public abstract class CanBeTriggeredShieldBooster : CanBeTriggeredFollowerSpawner
{
	public FlickerGameObjects flicker;

	public GameObject flickerTarget;

	[Header("ShieldBooster")]
	public float minScale = 0.5f;

	public float maxScale = 10f;

	public float rotateAroundSpeed = 1f;

	public float rotateRadius = 2f;

	public float rotateDepth = 0.5f;

	public int destructionToActivate = 5;

	public float projectileSpeed = 10f;

	public float projectileAliveTime = 2f;

	public float activatedScale = 1f;

	protected bool shieldActive;

	protected int currentKills;

	public override void Activate()
	{
		base.Activate();
		shieldActive = false;
		currentKills = 0;
		// With currentKills just reset and a positive limit, this sets the follower to minScale;
		// the limit from currentAttributes[1] is assigned only afterwards.
		UpdateScale();
		destructionToActivate = (int)currentAttributes[1];
	}

	public override void StartSkill(params object[] items)
	{
		// Kills do not count while a shield is up or while the player is not alive.
		if (shieldActive || player.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive)
		{
			return;
		}
		currentKills++;
		UpdateState();
	}

	protected void UpdateState()
	{
		if (!shieldActive)
		{
			// Reaching the limit clamps intensity at 1, so the follower is at maxScale while the
			// shield runs.
			if (currentKills >= destructionToActivate)
			{
				UpdateScale();
				StartCoroutine(ShieldSequence());
			}
			else
			{
				UpdateScale();
			}
		}
	}

	protected void UpdateScale()
	{
		// For example, with 2 of 5 kills intensity is 0.4, so the scale is 0.6*0.5 + 0.4*10 = 4.3.
		float intensity = (float)currentKills / destructionToActivate;
		if (intensity > 1f)
		{
			intensity = 1f;
		}
		float scale = (1f - intensity) * minScale + maxScale * intensity;
		follower.transform.localScale = new Vector3(scale, scale, scale);
	}

	protected IEnumerator ShieldSequence()
	{
		flicker.StartFlicker(currentAttributes[0], flickerTarget);
		// Set before awaiting EnableShield so kills made during the enable step are ignored.
		shieldActive = true;
		yield return EnableShield(true);
		float time = currentAttributes[0];
		// Ends early if the player dies; the flicker was still started for the full duration.
		while (time > 0f && player.VitalityStatus == BattleEntity.EntityVitalityStatus.Alive)
		{
			time -= Time.deltaTime;
			yield return null;
		}
		yield return EnableShield(false);
		currentKills = 0;
		shieldActive = false;
		DebugUtil.Warn("ShieldDeactive");
		// With currentKills at zero this shrinks the follower back to minScale.
		UpdateState();
	}

	/// <summary>
	/// Subclasses supply the enable and disable coroutine; it is awaited in both directions.
	/// </summary>
	protected abstract IEnumerator EnableShield(bool enable);
}
