/*
 * Companion the player can ride, with mounting handled by BasicMountFunctionality. While carrying
 * it swaps in the carrying walk and jump animations, limits jumps to JumpsAvailable and refills
 * them on landing, passes landings to the mounted player, and can shake the camera. It blocks
 * animations other than the mount transition and riding ones while a riding animation exists.
 * Mounting takes over the player's force and can pause the action, and unmounting hands the force
 * back and bounces the mount away.
 */
using UnityEngine;
using Spine;

public class RunningMount : RunningCompanion, IMount {
	[Header("RunningMount")]
	public string carryingWalkAnimation;
	public string carryingJumpAnimation;

	public bool stopActionWhenMounted = true;
	public Vector3 bounceMountOnDismount = new Vector3(5, 10, 0);

	public BasicMountFunctionality mountFunctionality;
	public float shakeTime;
	public Vector3 spatialShakeForces = Vector3.zero;
	public Vector3 spatialShakeSpeeds = Vector3.one;
	public Vector2 angularShakeForce = Vector2.zero;

	[FMODUnity.EventRef]
	public string firstJumpAudio;
	[FMODUnity.EventRef]
	public string secondJumpAudio;

	public bool copyMaxJumpFromPlayer = true;
	public int maxJumps = 2;
	public int JumpsAvailable { get; set; }

	public float MountTime {
		// Mount duration is read from the primary attribute set through SetAttributes.
		get { return primaryAttribute; }
	}

	protected override string GetWalkAnimation() {
		if (mountFunctionality.IsCarrying) {
			// An unset carrying animation becomes null, so no walk animation is chosen while
			// carrying.
			return string.IsNullOrEmpty(carryingWalkAnimation) ? null : carryingWalkAnimation;
		}
		return base.GetWalkAnimation();
	}

	protected override string GetFirstJumpAnimation() {
		if (mountFunctionality.IsCarrying) {
			return string.IsNullOrEmpty(carryingJumpAnimation) ? null : carryingJumpAnimation;
		}
		return base.GetFirstJumpAnimation();
	}

	protected override string GetSecondJumpAnimation() {
		if (mountFunctionality.IsCarrying) {
			return string.IsNullOrEmpty(carryingJumpAnimation) ? null : carryingJumpAnimation;
		}
		return base.GetSecondJumpAnimation();
	}

	public override void StartRunning() {
		base.StartRunning();
		IsDisarmed = true;
		ActAsPlayer = true;
		// Enabling bounce lets Bounce reach the base handler; other companions ignore bounces.
		allowBounce = true;
		mountFunctionality.Initialize();
	}


	public override System.Collections.IEnumerator Land() {
		// The mounted player's landing listeners run with the mount's landing.
		if (IngameController.Instance.Player.IsMounted) {
			IngameController.Instance.Player.LandingListeners();
		}
		if (mountFunctionality.IsCarrying) {
			mountFunctionality.PlayCarryingAudio(null);
		}
		// The shake needs a positive shakeTime and a carried player; angularShakeForce x is the
		// angular strength and y its speed.
		if (shakeTime > 0 && mountFunctionality.IsCarrying) {
			IngameController.Instance.mainCameraController.shakeController
				.Shake(spatialShakeForces, angularShakeForce.x, shakeTime, spatialShakeSpeeds, angularShakeForce.y);
		}
		yield return StartCoroutine(base.Land());
		// Jumps refill only after the base landing finishes.
		JumpsAvailable = maxJumps;
	}

	public override void Bounce(Vector3 force) {
		// A bounce leaves only one jump, so the player gets a single jump from it.
		JumpsAvailable = 1;
		base.Bounce(force);
	}

	protected override void CheckForAction() {
		// While carrying, automatic jumps are skipped and jumps come only through DoJump.
		if (mountFunctionality.CurrentState == BasicMountFunctionality.MountState.Carrying) {
			return;
		}
		base.CheckForAction();
	}

	protected override void JumpedOnce() {
		base.JumpedOnce();
		if (mountFunctionality.CurrentState == BasicMountFunctionality.MountState.Carrying) {
			SoundManager<GameSoundManager>.instance.PlaySoundOnce(firstJumpAudio);
			Singleton<EventController>.Instance.EventOccurred(GameEvent.PlayerJumpedOnce);
		}
	}

	protected override void JumpedTwice() {
		base.JumpedTwice();
		if (mountFunctionality.CurrentState == BasicMountFunctionality.MountState.Carrying) {
			SoundManager<GameSoundManager>.instance.PlaySoundOnce(secondJumpAudio);
			Singleton<EventController>.Instance.EventOccurred(GameEvent.PlayerJumpedTwice);
		}
	}

	public override void PlayAnimation(string animationName, bool loop, float fadeTime = 0.3f, float blend = 1f, float blendTime = 0, float speed = 1f) {
		bool allowed = false;

		// While carrying with a riding animation set, only the transition-to, transition-from and
		// riding animation names pass; e.g. a walk request is dropped. Otherwise every name
		// passes.
		if (mountFunctionality.IsCarrying && mountFunctionality.GetWhileMountedAnimation() != null) {
			string anim = mountFunctionality.GetTransitionToMountAnimation();
			if (anim != null && animationName == anim) {
				allowed = true;
			}
			if (!allowed) {
				anim = mountFunctionality.GetTransitionFromMountAnimation();
				if (anim != null && animationName == anim) {
					allowed = true;
				}
			}
			if (!allowed && animationName == mountFunctionality.whileMountedAnimation) {
				allowed = true;
			}
		} else {
			allowed = true;
		}
		if (!allowed) {
			return;
		}
		base.PlayAnimation(animationName, loop, fadeTime, blend, blendTime, speed);
	}

	public void ResetAnimationState() {
		mountFunctionality.ResetAnimationState();
	}

	public override System.Collections.IEnumerator Jump() {
		mountFunctionality.StopCarryingAudio(false);
		if (mountFunctionality.CurrentState == BasicMountFunctionality.MountState.Carrying) {
			// With no jumps left the request ends without jumping; e.g. maxJumps 2 allows two
			// jumps, then none until Land refills them.
			if (JumpsAvailable == 0) {
				yield break;
			}
			JumpsAvailable--;
			yield return StartCoroutine(base.Jump());
		} else {
			yield return StartCoroutine(base.Jump());
		}
	}

	public virtual void OnPlayerMounted(PlayerCharacter player) {
		if (player == null) {
			return;
		}
		IsDisarmed = false;
		if (copyMaxJumpFromPlayer) {
			maxJumps = player.MaxJumps;
		}
		JumpsAvailable = maxJumps;
		// The mount takes over the player's current force so speed carries across the mount.
		SetForce(player.GetForce());
		if (stopActionWhenMounted && companionAction != null) {
			companionAction.Pause();
		}
		// Calls the base directly to get past the carrying filter in PlayAnimation.
		base.PlayAnimation(GetWalkAnimation(), true);

		IngameController.Instance.gapFillController.ActivateFillGaps();
		IngameController.Instance.gapFillController.DeactivateFillGaps();

		// Plays the transition into the mount, then loops the riding animation.
		StartCoroutine(TransitionAnimationAndLoop(mountFunctionality.GetTransitionToMountAnimation(), mountFunctionality.GetWhileMountedAnimation()));
	}

	public virtual void OnPlayerUnmounted(PlayerCharacter player) {
		if (player == null) {
			return;
		}

		IsDisarmed = true;

		// The player gets the mount's force back, then bounceMountOnDismount launches the mount,
		// and the Bounce override leaves it one jump.
		player.SetForce(GetForce());
		Bounce(bounceMountOnDismount);
		if (stopActionWhenMounted && companionAction != null) {
			companionAction.Resume();
		}

		IngameController.Instance.gapFillController.ActivateFillGaps();
		IngameController.Instance.gapFillController.DeactivateFillGaps();

		// Also calls the base directly to get past the carrying filter.
		base.PlayAnimation(GetWalkAnimation(), true);
	}

	public void DoJump() {
		StartCoroutine(Jump());
	}

	public void HoldingActionToggled(bool value) {
	}

	public void MountPlayer(PlayerCharacter player) {
		mountFunctionality.MountPlayer(this, player);
	}

	public void UnmountPlayer(bool shouldResume) {
		mountFunctionality.UnmountPlayer(this, shouldResume);
	}

	public GameObject GetRootNode() {
		return gameObject;
	}

	public BattleEntity GetBattleEntity() {
		return this;
	}
}
