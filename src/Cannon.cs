/*
 * A pooled cannon, started by WakeUp, either despawns once the player is far enough away or
 * catches the hero on contact and launches it. ShootSequence drives the launch in order: pull the
 * hero in, play the shot and wait for its "hurt" event, then fly the hero up and back down until
 * it hits ground or drops below trampolineHeight. During the flight the run speed is raised and
 * gap filling is turned on, and both are undone on landing. The sequence runs on the spawner's
 * coroutines, and DestroyCannon then returns the cannon to the pool and raises OnDestroyListener.
 */
using System;
using System.Collections;
using UnityEngine;

public class Cannon : MonoBehaviour
{
	/// <summary>
	/// CheckForDestruction despawns the cannon when the player's x is more than this far below the
	/// cannon's x, but only while it is not activated.
	/// </summary>
	public float killDistance = 30f;

	/// <summary>
	/// A flight whose y drops below this ends at once and sets playerFellTooLow, so the hero jumps
	/// after landing.
	/// </summary>
	public float trampolineHeight = -2f;

	public ParticleSystem shootParticles;

	public SkeletonAnimation shootAnimationTarget;

	public string idleAnimationName;

	public string shootAnimationName;

	public float characterShowTime;

	/// <summary>
	/// Offset from the cannon at which the hero is placed when the shot fires.
	/// </summary>
	public Vector3 characterShowOffset;

	[FMODUnity.EventRef]
	public string shootAudio;

	public float shakeTime;

	public Vector3 spatialShakeForces = Vector3.zero;

	public Vector3 spatialShakeSpeeds = Vector3.one;

	public Vector2 angularShakeForce = Vector2.zero;

	/// <summary>
	/// The flight bonus is run speed × speedMultiplier + constantSpeedAddition. For example, 10 × 2
	/// + 0 gives +20, which is added before the flight and subtracted after it.
	/// </summary>
	public float speedMultiplier = 2f;

	public float constantSpeedAddition;

	/// <summary>
	/// Strength and length are passed to CalculateSmoothFollowForce to pull the hero horizontally
	/// toward the player target during flight.
	/// </summary>
	public float rubberBandStrength = 2f;

	public float rubberBandLength = 3f;

	/// <summary>
	/// Rate per second of the 0–1 parameter for the rise and the eased descent; at 1.5 each part
	/// takes about 0.67 s.
	/// </summary>
	public float speedY = 1.5f;

	public float landingDistance = 2f;

	public float shootingHeight = 15f;

	private Vector3 groundPos = new Vector3(0f, 0f, 0f);

	private Vector3 addPos = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// cannonAlive stops DestroyCannon from pooling twice, and cannonActivated blocks retriggering
	/// and the distance despawn.
	/// </summary>
	protected bool cannonAlive;

	protected bool cannonActivated;

	protected bool playerFellTooLow;

	/// <summary>
	/// Set by OnEvent when the shoot animation raises "hurt"; ShootPlayer waits on it.
	/// </summary>
	protected bool cannonShoted;

	protected AttackAction spawner;

	private Transform castTransform;

	/// <summary>
	/// Dealt to the boss at most once per flight.
	/// </summary>
	public int damage;

	public event Action OnDestroyListener;

	/// <summary>
	/// Must run before use, because OnTriggerEnter does nothing without a spawner.
	/// </summary>
	public void WakeUp(AttackAction Spawner)
	{
		cannonAlive = true;
		cannonActivated = false;
		spawner = Spawner;
		StartCoroutine(CheckForDestruction());
	}

	/// <summary>
	/// Polls every 2 s and stops for good if the player is gone. Example: player x 10, cannon x 45
	/// gives rel -35, which is below -30, so the cannon is destroyed.
	/// </summary>
	protected IEnumerator CheckForDestruction()
	{
		BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
		while (true)
		{
			yield return new WaitForSeconds(2f);
			if (player == null)
			{
				break;
			}
			float rel = player.transform.position.x - base.transform.position.x;
			if (rel < -killDistance && !cannonActivated)
			{
				DestroyCannon();
			}
		}
	}

	protected void DestroyCannon()
	{
		if (cannonAlive)
		{
			// This stops only the cannon's own coroutines; the sequence running on the spawner
			// keeps going.
			StopAllCoroutines();
			Cannon cannon = this;
			ObjectPool.Return(ref cannon);
			cannonAlive = false;
			if (this.OnDestroyListener != null)
			{
				this.OnDestroyListener();
			}
		}
	}

	private void OnTriggerEnter(Collider coll)
	{
		if (cannonActivated || coll.GetComponent<Powerup>() != null)
		{
			return;
		}
		PlayerCharacter player = coll.GetComponentInParent<PlayerCharacter>();
		if (player != null && spawner != null)
		{
			// Runs on the spawner so that DestroyCannon's StopAllCoroutines cannot end the launch
			// it is part of.
			spawner.StartCoroutine(ShootSequence(player));
		}
	}

	protected IEnumerator ShootPlayer(PlayerCharacter player)
	{
		SoundManager<GameSoundManager>.instance.PlaySoundOnce(shootAudio);
		if (shootAnimationTarget != null && shootAnimationName != null)
		{
			cannonShoted = false;
			shootAnimationTarget.state.SetAnimation(0, shootAnimationName, loop: false);
			// Removing before adding leaves exactly one subscription even if an earlier shot left
			// one behind.
			shootAnimationTarget.state.Event -= OnEvent;
			shootAnimationTarget.state.Event += OnEvent;
			while (!cannonShoted)
			{
				yield return null;
			}
			shootAnimationTarget.state.Event -= OnEvent;
			if (shootParticles != null)
			{
				shootParticles.Play(withChildren: true);
			}
			// The player target is moved to the same x so the run follows from the shot position.
			Vector3 showPosition = base.transform.position + characterShowOffset;
			player.transform.position = showPosition;
			SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.SetTargetPositionX(showPosition.x);
			spawner.StartCoroutine(setToIdle());
		}
		// The visuals hidden by PullPlayerToCannon are shown again whether or not there is a shoot
		// animation.
		player.heroVisuals.SetActive(true);
		player.HeroVisualsSetActive(true);
	}

	protected IEnumerator setToIdle()
	{
		while (shootAnimationTarget.IsPlaying(shootAnimationName))
		{
			yield return null;
		}
		shootAnimationTarget.state.SetAnimation(0, idleAnimationName, loop: true);
	}

	protected IEnumerator ShootSequence(PlayerCharacter player)
	{
		// A hero already being carried, or not alive, is not taken.
		if (player.IsReservedForCarrying || player.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive)
		{
			yield break;
		}
		// Animal and dizzy states are cleared on the scene's player before it is carried.
		SceneSingletonRequireExisting<IngameController>.Instance.Player.AnimalRestoreToNormal();
		SceneSingletonRequireExisting<IngameController>.Instance.Player.ClearDizzyToNormal();
		cannonActivated = true;
		PlayerTarget target = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget;
		// The target stays paused through the pull and the shot, and is released before the
		// flight.
		target.Paused = true;
		player.IsReservedForCarrying = true;
		player.MakeCharacterCarried(true);
		player.ForceUnmount();
		player.Invincible = true;
		yield return spawner.StartCoroutine(PullPlayerToCannon(player));
		yield return spawner.StartCoroutine(ShootPlayer(player));
		target.Paused = false;
		if (shakeTime > 0f)
		{
			SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.shakeController.Shake(spatialShakeForces, angularShakeForce.x, shakeTime, spatialShakeSpeeds, angularShakeForce.y);
		}
		player.PlayAnimation(player.GetGlideAnimation, fade: true, 0.3f);
		float speedAddition = target.CurrentRunSpeedInSeconds * speedMultiplier + constantSpeedAddition;
		target.AddTemporarySpeedModifier(speedAddition);
		SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.ActivateFillGaps();
		yield return spawner.StartCoroutine(FlightSequence(player, target));
		player.MakeCharacterCarried(false);
		player.IsReservedForCarrying = false;
		target.AddTemporarySpeedModifier(-speedAddition);
		// Land and, after a too-low fall, Jump run at the same time on the spawner.
		spawner.StartCoroutine(player.Land());
		if (playerFellTooLow)
		{
			spawner.StartCoroutine(player.Jump());
		}
		// Invincibility lasts 0.1 s past landing before the area is cleared and the cannon pooled.
		yield return new WaitForSeconds(0.1f);
		player.Invincible = false;
		SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.DeactivateFillGaps();
		UtilityFunctions.DestroyEnemiesAroundArea(player, player.transform.position, player.defaultEnemyClearRadius);
		DestroyCannon();
	}

	/// <summary>
	/// The rise eases with quadratic-out from the current height to 15, or to the boss's
	/// HitPosition.y if there is a boss. The boss is hit once when the hero gets within 5 units in
	/// x, then the local is nulled.
	/// </summary>
	protected IEnumerator FlightSequence(PlayerCharacter player, PlayerTarget target)
	{
		bool isFlying = true;
		float distance = 15f;
		BossEntity boss = SceneSingletonRequireExisting<IngameController>.Instance.BossInstance;
		if (boss != null)
		{
			boss.doStop = true;
			distance = boss.HitPosition.y;
		}
		while (isFlying)
		{
			Vector3 playerPos = player.transform.position;
			bool rising = true;
			float t = 0f;
			float addition = speedY;
			float startingHeight = player.transform.position.y;
			while (rising)
			{
				playerPos = player.transform.position;
				t += addition * Time.deltaTime;
				if (t >= 1f)
				{
					t = 1f;
					rising = false;
				}
				playerPos.y = startingHeight + UtilityFunctions.TweenQuadraticOut(t) * (distance - startingHeight);
				playerPos.x -= UtilityFunctions.CalculateSmoothFollowForce(target.CurrentActualMoveSpeedInSeconds, playerPos.x - target.GetTargetPosition().x, rubberBandStrength, rubberBandLength) * Time.deltaTime;
				player.transform.position = playerPos;
				if (boss != null && player.transform.position.x - boss.transform.position.x < 5f)
				{
					boss.TakeDamage(damage, player, player.damageType);
					boss.BossHitFly();
					boss = null;
				}
				yield return null;
			}
			// The descent eases with quadratic-in toward y 6, then keeps falling at linearSpeed.
			// From 15 that is 1.5 × (6 − 15) = −13.5 per second.
			bool grounded = false;
			bool smoothCurve = true;
			distance = 6f;
			startingHeight = player.transform.position.y;
			t = 0f;
			playerPos = player.transform.position;
			float linearSpeed = speedY * (distance - playerPos.y);
			// If y falls to killHeight without landing, the outer loop starts a new rise, now
			// toward 6.
			while (!grounded && player.transform.position.y > player.killHeight)
			{
				playerPos = player.transform.position;
				if (smoothCurve)
				{
					t += addition * Time.deltaTime;
					if (t >= 1f)
					{
						t = 1f;
						smoothCurve = false;
					}
					playerPos.y = startingHeight + UtilityFunctions.TweenQuadraticIn(t) * (distance - startingHeight);
				}
				else
				{
					playerPos.y += linearSpeed * Time.deltaTime;
				}
				playerPos.x -= UtilityFunctions.CalculateSmoothFollowForce(target.CurrentActualMoveSpeedInSeconds, playerPos.x - target.GetTargetPosition().x, rubberBandStrength, rubberBandLength) * Time.deltaTime;
				Vector3 currentFeetPosition = player.GetCharacterColliderCenter();
				float controllerRadius = player.GetCharacterColliderRadius();
				// The sphere is cast down from the collider centre on GroundLayer. A hit counts as
				// landing if it is closer than landingDistance or the current gap to y 6, and that
				// frame's move is not applied.
				if (Physics.SphereCast(currentFeetPosition, controllerRadius, Vector3.down, out var info, Mathf.Max(15f, linearSpeed * Time.deltaTime), 1 << LayerMask.NameToLayer("GroundLayer")) && info.distance < Mathf.Max(landingDistance, Mathf.Abs(player.transform.position.y - distance)))
				{
					grounded = true;
					isFlying = false;
					break;
				}
				player.transform.position = playerPos;
				if (playerPos.y < trampolineHeight)
				{
					isFlying = false;
					grounded = true;
					playerFellTooLow = true;
					break;
				}
				// This is cleared on every airborne frame, so only the final frame's result
				// counts.
				playerFellTooLow = false;
				yield return null;
			}
		}
		// BossInstance is read again because the local boss may have been nulled after the hit.
		if (SceneSingletonRequireExisting<IngameController>.Instance.BossInstance != null)
		{
			SceneSingletonRequireExisting<IngameController>.Instance.BossInstance.doStop = false;
		}
	}

	/// <summary>
	/// At speed 8 the pull takes about 0.125 s; the hero slides in x/y onto the cannon and shrinks
	/// to zero, keeping its z. The scale is restored once the visuals are hidden.
	/// </summary>
	protected IEnumerator PullPlayerToCannon(PlayerCharacter player)
	{
		float speed = 8f;
		Transform pullTransform = player.PlayerRootTransform;
		Vector2 start = new Vector2(pullTransform.position.x, pullTransform.position.y);
		Vector2 to = new Vector2(base.transform.position.x, base.transform.position.y);
		float t = 0f;
		Vector3 originalScale = pullTransform.localScale;
		bool pulling = true;
		while (pulling)
		{
			t += speed * Time.deltaTime;
			if (t >= 1f)
			{
				t = 1f;
				pulling = false;
			}
			Vector2 pos = start * (1f - t) + to * t;
			pullTransform.localScale = originalScale * (1f - t) + Vector3.zero * t;
			pullTransform.position = new Vector3(pos.x, pos.y, player.transform.position.z);
			yield return null;
		}
		player.heroVisuals.SetActive(false);
		player.HeroVisualsSetActive(false);
		pullTransform.localScale = originalScale;
	}

	/// <summary>
	/// Only the "hurt" event releases ShootPlayer's wait.
	/// </summary>
	protected void OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (e.Data.Name == "hurt")
		{
			cannonShoted = true;
		}
	}
}
