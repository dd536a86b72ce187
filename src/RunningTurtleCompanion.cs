/*
 * A companion that runs with the hero and, through TurtleState, can wait to be touched, slide, and
 * then either hit the boss in a rising move or be knocked into a falling arc. While Idle it runs,
 * lands and checks for actions like its base; other states suspend these, and
 * RunningTurtleCompanionMover reads the state to choose its forces. OnTriggerEnter moves it from
 * Waiting to Sliding and from Sliding to Falling. Coroutines handle the boss hit, the fall and the
 * despawn check, and ResetNormal or relocation return it to Idle and disarmed.
 */
using UnityEngine;
using System.Collections;
using FMODUnity;

public class RunningTurtleCompanion : RunningCompanion
{
	public enum TurtleState
	{
		Idle,
		GoingToSetPlace,
		Setting,		
		Waiting,
		Sliding,
		Falling,
		Shouryoken,

	}
	
	[Header("Turtle")]
	public float initializationTime = 2f;
	public float setDistance = 40f;
	public Vector3 setOffset = Vector3.zero;
	public Vector3 fallForce = Vector3.zero;
	public float gravity = 50f;
	public float destroyDistanceX = 15f;
	public float destroyDistanceY = 5f;
	public float gotoSetPositionSpeed = 20f;
	public float shouryokenDuration = 0.5f;

	public ParticleSystem setParticles;

	[EventRef]
	public string setAudio;

	[EventRef]
	public string slideAudio;

	/// <summary>
	/// Cached in StartRunning, which must run before CheckDespawnLoop reads it.
	/// </summary>
	protected Transform cameraTransfrom;
	protected virtual bool canSet {
		get{ return !paused; }
	}

	public RunningTurtleCompanion.TurtleState CurrentTurtleState {
		get;
		set;
	}

	public Vector3 SetSpot {
		get;
		protected set;
	}
	
	public RunningTurtleCompanionMover turtleMover;
	public string slidingAnimation;

	public Vector3 shouryokenOffset;
	public string shouryokenAnimation;

	public override void StartRunning ()
	{
		 base.StartRunning ();
		CurrentTurtleState = RunningTurtleCompanion.TurtleState.Idle;
		cameraTransfrom = SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.transform;

		// Disarmed, so DestroyableBattleEntity and ExplodingBattleEntity ignore its collisions;
		// only a slide arms it.
		IsDisarmed = true;
	}

	/// <summary>
	/// Runs while Waiting, Sliding or Falling, and stops once the camera leaves a box of plus or
	/// minus destroyDistanceX by destroyDistanceY around the turtle; with the defaults, a camera 16
	/// units to one side ends it. Leaving those states by other means also falls through to the
	/// same reset to Idle, walking and disarmed.
	/// </summary>
	protected virtual IEnumerator CheckDespawnLoop() 
	{
		while(CurrentTurtleState == TurtleState.Waiting || CurrentTurtleState == TurtleState.Sliding || CurrentTurtleState == TurtleState.Falling) {
			float xToDestroyLeft = transform.position.x - destroyDistanceX;
			float xToDestroyRight = transform.position.x + destroyDistanceX;
			
			float yToDestroyTop = transform.position.y - destroyDistanceY;
			float yToDestroyBottom = transform.position.y + destroyDistanceY;
			
			if(cameraTransfrom.position.x < xToDestroyLeft || cameraTransfrom.position.x > xToDestroyRight || cameraTransfrom.position.y < yToDestroyTop || cameraTransfrom.position.y > yToDestroyBottom) {
				break;
			}
			
			yield return null;
		}

		CurrentTurtleState = RunningTurtleCompanion.TurtleState.Idle;
		
		PlayAnimation(walkAnimation, true, 0.3f, 1f, 0f, 1f);
		
		IsDisarmed = true;
		
		yield return null;
	}

	public override IEnumerator Run ()
	{
		// Outside Idle, the base Run and Land are skipped entirely.
		if(CurrentTurtleState != RunningTurtleCompanion.TurtleState.Idle) {
			yield break;
		} else {
			yield return base.Run ();
		}
	}
	
	public override IEnumerator Land ()
	{
		if(CurrentTurtleState != RunningTurtleCompanion.TurtleState.Idle) {
			yield break;
		} else {
			yield return base.Land ();
		}
	}

	/// <summary>
	/// The base version only plays setAudio.
	/// </summary>
	protected virtual void SpawnObject()
	{
		SoundManager<GameSoundManager>.instance.PlaySoundOnce(setAudio);
	}

	/// <summary>
	/// Relocating to the hero also cancels any turtle sequence by forcing Idle and disarming.
	/// </summary>
	protected override void RelocateCompanionToHero ()
	{
		base.RelocateCompanionToHero ();
		CurrentTurtleState = RunningTurtleCompanion.TurtleState.Idle;
		IsDisarmed = true;
	}


	protected void OnTriggerEnter(Collider coll) {

		if(CurrentTurtleState == TurtleState.Waiting) {
			// The player may be hit through a child collider, so the parent is checked too; dead
			// and zombie players don't start a slide.
			PlayerCharacter player = coll.GetComponent<PlayerCharacter>();
			if(player == null && coll.transform.parent != null) {
				player = coll.transform.parent.GetComponent<PlayerCharacter>();
			}
			if(player != null && player.VitalityStatus != BattleEntity.EntityVitalityStatus.Dead && player.VitalityStatus != BattleEntity.EntityVitalityStatus.Zombie) {
				SoundManager<GameSoundManager>.instance.PlaySoundOnce(slideAudio);
				PlayAnimation(slidingAnimation, true, 0.3f, 1f, 0f, 1f);
				CurrentTurtleState = TurtleState.Sliding;
				// Only in boss battles does a slide watch the boss's X position to start the
				// rising hit.
				if(SceneSingletonRequireExisting<IngameController>.Instance.isBossBattle) {
					StartCoroutine(CheckBossHitSequence());
				}
				IsDisarmed = false;
			}
		} else if(CurrentTurtleState == TurtleState.Sliding) {
			BossTurtleBattleEntity boss = coll.GetComponent<BossTurtleBattleEntity>();
			if(boss == null && coll.transform.parent != null) {
				boss = coll.transform.parent.GetComponent<BossTurtleBattleEntity>();
			}
			if(boss != null) {
				CurrentTurtleState = TurtleState.Falling;
				IsDisarmed = true;
				// Knocked away from the boss: left if the turtle is left of the boss collider,
				// right otherwise. The sign is written back into fallForce, so it persists into
				// later falls.
				if(transform.position.x < coll.transform.position.x) {
					fallForce.x = -Mathf.Abs(fallForce.x);
				} else {
					fallForce.x = Mathf.Abs(fallForce.x);
				}
				StartCoroutine(FallingSequence());
			}
		}
	}
	
	/// <summary>
	/// Switches to Shouryoken as soon as the turtle's X is at or left of the boss's; it ends with
	/// no action if the state leaves Sliding first, for example Falling after touching the boss.
	/// </summary>
	protected IEnumerator CheckBossHitSequence() 
	{
		BossEntity boss = SceneSingletonRequireExisting<IngameController>.Instance.BossInstance;
		while(CurrentTurtleState == TurtleState.Sliding) {
			if(transform.position.x <= boss.transform.position.x) {
				CurrentTurtleState = TurtleState.Shouryoken;
				StartCoroutine(Shouryoken());
				yield break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Moves toward the boss hit position, passing 1/shouryokenDuration (2 with the default 0.5),
	/// then waits for the animation to finish before resetting to Idle.
	/// </summary>
	protected IEnumerator Shouryoken() 
	{
		UtilityFunctions.PlayAnimation(AnimationTarget, shouryokenAnimation, false, 0.3f, 1f, 0f, 1f);
		yield return UtilityFunctions.MoveToBossHitPosition(transform, transform.position, 1f/shouryokenDuration, shouryokenOffset);

		while(AnimationTarget.IsPlaying(shouryokenAnimation)) {
			yield return null;
		}

		ResetNormal();
	}

	protected override void CheckForAction ()
	{
		if(CurrentTurtleState == RunningTurtleCompanion.TurtleState.Idle) {
			base.CheckForAction ();
		}
	}
	
	/// <summary>
	/// Moves by hand: each frame gravity lowers the vertical speed and the position advances, so
	/// with fallForce.y at 20 and gravity at 50 it rises for 0.4 s before dropping. The mover
	/// returns zero forces while Falling, and this loop runs until something else changes the
	/// state.
	/// </summary>
	protected virtual IEnumerator FallingSequence() 
	{
		Vector3 currentFallingForce = fallForce;
		while(CurrentTurtleState == TurtleState.Falling) {
			currentFallingForce.y -= gravity * Time.deltaTime;
			transform.position += currentFallingForce * Time.deltaTime;
			yield return null;
		}
	}

	public void ResetNormal() 
	{
		CurrentTurtleState = RunningTurtleCompanion.TurtleState.Idle;
		
		PlayAnimation(walkAnimation, true, 0.3f, 1f, 0f, 1f);
		
		IsDisarmed = true;
	}
}
