/*
 * Runs a repeating build cycle for a companion. After each timer period it casts a ray down onto
 * the ground layer to pick a spot, moves the companion onto that spot, damages enemies within
 * killArea around it, then plays the attack animation as the build while pinned in place. The spot
 * is kept as an offset from the ground transform the ray hit, so it moves with that object.
 * Subclasses supply SpawnObject, which runs when the attack animation fires a "hurt" event, and
 * the mover reads CurrentBuilderState to choose its forces.
 */
using UnityEngine;
using System.Collections;

public abstract class RunningBuilderCompanion : RunningCompanion {
	[Header("RunningBuilderCompanion")]
	public float initializationTime = 2f;
	public float buildDistance = 40;
	public float goBuildSpeed = 20f;
	public float killArea = 5f;
	public Vector3 buildOffset = Vector3.zero;

	public ParticleSystem buildParticles;

	protected Vector3 buildingSpotOffSet = new Vector3(0, 0, 0);
	protected bool waitForBuild;

	protected Transform castTransform;

	[FMODUnity.EventRef]
	public string buildCannonAudio;

	protected virtual bool canBuild {
		get {
			return true;
		}
	}

	public BuilderState CurrentBuilderState { get; protected set; }

	public Vector3 BuildingSpot { get; protected set; }

	#region implemented abstract members of RunningCompanion

	public override void StartRunning() {
		base.StartRunning();
		CurrentBuilderState = BuilderState.Idle;
		StartCoroutine(CheckForBuildingLoop());
		AnimationTarget.state.Event -= DoAtk;
		AnimationTarget.state.Event += DoAtk;
	}

	protected virtual IEnumerator CheckForBuildingLoop() {
		// Starting at primaryAttribute - initializationTime makes the first wait last
		// initializationTime and later waits last primaryAttribute; e.g. primaryAttribute 10 and
		// initializationTime 2 start the timer at 8, so the first build comes after 2 seconds.
		float currentTimer = primaryAttribute - initializationTime;
		while (true) {
			while (currentTimer < primaryAttribute) {
				currentTimer += Time.deltaTime;
				yield return null;
			}
			currentTimer = 0;
			// The timer was already reset, so a refused build waits a full period before the next
			// check.
			if (!canBuild) {
				continue;
			}
			// Each step is awaited in turn, so the spot is fixed before moving, and enemies are
			// damaged only once the companion has arrived.
			yield return StartCoroutine(TryToFindBuildingSpot());
			yield return StartCoroutine(GoToBuildingSpot());

			DestroySurroundingEnemies();
			yield return StartCoroutine(Build());
		}
	}

	protected virtual void DestroySurroundingEnemies() {
		if (killArea > 0) {
			// Shifting 1 by the layer index builds a mask that hits only enemy-layer colliders; a
			// collider without BattleEntity falls back to its parent's.
			var hits = Physics.OverlapSphere(BuildingSpot, killArea, 1 << LayerMask.NameToLayer("EnemyLayer"));
			foreach (var hit in hits) {
				BattleEntity entity = hit.GetComponent<BattleEntity>();
				if (entity == null && hit.transform.parent != null) {
					entity = hit.transform.parent.GetComponent<BattleEntity>();
				}
				if (entity == null) {
					continue;
				}
				entity.TakeDamage(100, this, DamageSourceType.EnemyDefault);
			}
		}
	}

	protected virtual IEnumerator TryToFindBuildingSpot() {
		bool spotFound = false;
		while (!spotFound) {
			RaycastHit castInfo;
			// The ray starts buildDistance units toward negative x and 7 units up, then reaches
			// 100 units down on the ground layer; a miss retries every 0.5 seconds, so the cycle
			// stalls until some ground is found.
			if (!Physics.Raycast(transform.position + Vector3.left * buildDistance + Vector3.up * 7, Vector3.down, out castInfo, 100, 1 << LayerMask.NameToLayer("GroundLayer"))) {
				yield return new WaitForSeconds(0.5f);
				continue;
			}
			castTransform = castInfo.transform;
			BuildingSpot = castInfo.point + buildOffset;
			// Storing the spot relative to the hit transform lets later frames rebuild it from
			// that transform's current position.
			buildingSpotOffSet = BuildingSpot - castTransform.position;
			spotFound = true;
		}
		yield break;
	}

	protected virtual IEnumerator GoToBuildingSpot() {
		CurrentBuilderState = BuilderState.GoingToBuild;
		// Waits while the spot lies more than 30.5 units toward negative x; e.g. spot x 0 and
		// companion x 40 give 0 - 40 + 0.5 = -39.5, so it keeps waiting.
		while (BuildingSpot.x - transform.position.x + 0.5 < -30) {
			yield return null;
		}
		float dist = (transform.position - BuildingSpot).magnitude;
		Vector3 start = transform.position;
		// add is the fraction of the path covered per second, so t reaches 1 after dist /
		// goBuildSpeed seconds; e.g. 40 units at speed 20 takes 2 seconds, and Max avoids dividing
		// by zero when already on the spot.
		float add = goBuildSpeed / Mathf.Max(dist, 0.001f);
		float t = 0;
		bool pulling = true;
		while (pulling) {
			t += add * Time.deltaTime;
			if (t >= 1f) {
				t = 1;
				pulling = false;
			}
			// The spot is recomputed each frame so the blend tracks a moving ground object.
			BuildingSpot = buildingSpotOffSet + castTransform.position;
			transform.position = start * (1 - t) + BuildingSpot * t;
			yield return null;
		}
	}

	protected virtual IEnumerator Build() {
		CurrentBuilderState = BuilderState.Building;
		waitForBuild = true;
		// AttachToCastPos keeps the companion on the spot for as long as waitForBuild stays true.
		StartCoroutine(AttachToCastPos());
		// Carried makes RunningCompanion.Update return early, so the automatic jump and height
		// checks are skipped during the build.
		CurrentState = CharacterState.Carried;
		PlayAnimation(attackAnimation, true);
		buildParticles.Play(true);
		// The build lasts exactly one play of the attack clip.
		float time = AnimationTarget.GetClip(attackAnimation).Duration;
		yield return new WaitForSeconds(time);
		PlayAnimation(walkAnimation, true);
		CurrentState = CharacterState.Running;
		buildParticles.Stop();
		CurrentBuilderState = BuilderState.Idle;
	}

	protected virtual IEnumerator AttachToCastPos() {
		while (waitForBuild) {
			transform.position = buildingSpotOffSet + castTransform.position;
			yield return new WaitForEndOfFrame();
		}
	}

	protected void DoAtk(Spine.AnimationState state, int trackIndex, Spine.Event e) {
		// Only the "hurt" event string spawns the built object, so the spawn timing comes from the
		// animation data.
		if (e.String == "hurt") {
			SpawnObject();
		}
	}

	protected override void RelocateCompanionToHero() {
		base.RelocateCompanionToHero();
		// Teleporting back to the hero drops any build in progress to Idle, which returns the
		// mover to normal following.
		CurrentBuilderState = BuilderState.Idle;
	}

	#endregion

	public enum BuilderState {
		Idle,
		GoingToBuild,
		Building,
	}

	protected abstract void SpawnObject();
}
