/*
 * Drives the player-controlled runner. It keeps stacked status effects as counters (dizziness,
 * speed boost, invincibility, input lock, spider-net trap, giant form) and sends movement, jumps
 * and forces through a mount when one is attached. Damage becomes a hurt reaction, a rescue from a
 * fall, or death. Death runs as a chain: StartDyingSequence lets before-death handlers stop it,
 * DyingSequence slows time and starts EndBounce to fling and slide the body, after-death handlers
 * may stop it again, and then Die reports to IngameController. Resurrect goes back through
 * DoStartRunning, which resets health and every status counter, then forces two jumps.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using SmartLocalization;

/// <summary>
/// Guarantees a PlayerCharacterMover sits on the same object; mover is cast to that type in
/// EndBounce and EnableCollisions.
/// </summary>
[RequireComponent(typeof(PlayerCharacterMover))]
public class PlayerCharacter : OwnSideRunningBattleEntity
{

    #region fields
    [Header("PlayerCharacter")]
    public int MaxJumps = 2;

    public GameObject heroVisuals;
    
    /// <summary>
    /// Toggled as one group by HeroVisualsSetActive.
    /// </summary>
    public List<GameObject> heroVisualsList = new List<GameObject>();

    [FMODUnity.EventRef]
    public string walkAudio;
    [FMODUnity.EventRef]
    public string attackAudio;
    [FMODUnity.EventRef]
    public string firstJumpAudio;
    [FMODUnity.EventRef]
    public string secondJumpAudio;
    [FMODUnity.EventRef]
    public string landingAudio;
    [FMODUnity.EventRef]
    public string hurtAudio;



    public string glideAnimation;

    [Tooltip("加速跑步动画")]
    public string addSpeedAnimation;

    [Tooltip("死亡后脸啃地动画")]
    public string faceplantAnimation;

    [Tooltip("眩晕动画")]
    public string dizzyAnimation;

    [Tooltip("玩家受伤动画")]
    public string hurtAnimation;
    /// <summary>
    /// Nesting depth of dizziness: the player is dizzy while it is above zero. MakeCharacterDizzy
    /// raises and lowers it; resets set it straight to zero.
    /// </summary>
    protected int Dizzy;
    /// <summary>
    /// Counter behind IsAddingSpeed, kept at zero or above.
    /// </summary>
    protected int addingSpeed;
    public int freeResurrectCount;
    /// <summary>
    /// When nonzero, DoStartRunning uses it as the starting and maximum health and then clears it,
    /// so later starts fall back to GameDatas.GetStartingHealth.
    /// </summary>
    public int resurrectHealth;

    /// <summary>
    /// The counter for invincibility.
    /// The player is invincible when this has a value larger than 0.
    /// Adding or removing invincibility status to the entity should
    /// be done via the <see cref="Invincible"/> field.
    /// </summary>
	protected int invincibleCount;
	/// <summary>
	/// Counter behind PlayerInputDisabled. DoStartRunning, resetCharacterState and
	/// ClearDizzyToNormal zero it outright, dropping every pending lock at once.
	/// </summary>
	protected int inputDisabled;

	/// <summary>
	/// Amount of jumps remaining for the player
	/// This decreases every time the user presses Jump
	/// and is reset when the user touches the ground
	/// </summary>
	protected int jumpsAvailable;
    /// <summary>
    /// Seconds of real time TimeSlowSequence spends easing timeScale from 1 down to
    /// endBoostTimeSlowMinScale; the next field is the time spent easing back to 1.
    /// </summary>
    public float endBoostTimeSlowDurationStart = 1f;
	public float endBoostTimeSlowDurationEnd = 2f;
	public float endBoostTimeSlowMinScale = 0.1f;

	/// <summary>
	/// DyingSequence picks the death fling by reason: endBoostForceOnOutOfTheScreen for
	/// OutOfScreen, endBoostForceGap for Gap, and this one for any other reason.
	/// </summary>
	public Vector2 endBoostForce = new Vector2(-10f, 50f);
	public Vector2 endBoostForceGap = new Vector2(-10, 50f);
    public Vector2 endBoostForceOnOutOfTheScreen = new Vector2(-50f, 50f);
	public Vector2 endBoostFromCarrier = new Vector2(-10f, 0);
	/// <summary>
	/// Seconds the faceplant slide takes to stop: EndBounce sets acceleration to |speed| /
	/// endBoostSlideTime, so a speed of 10 with 5 s decelerates by 2 per second.
	/// </summary>
	public float endBoostSlideTime = 5f;

	/// <summary>
	/// Radius in which enemies are destroyed on resurrection and when giant form ends.
	/// </summary>
	public float defaultEnemyClearRadius = 10f;
	public float angularVelocity = 1;

	public float waitAfterEndBoost = 2f;
	public float waitTimeBetweenJumpsOnResurrection = 1f;

	/// <summary>
	/// Reaching this y deals Gap damage in CheckPositionIfDead. StartRunningCheckY keeps the player
	/// invincible until 1 unit above it, and the EndBounce fall stops at it.
	/// </summary>
	public float killHeight = -5f;
	/// <summary>
	/// How far the player may run ahead of the target's x before taking OutOfScreen damage.
	/// </summary>
	public float killDistanceXFromTarget = 14f;

	protected IMount currentMount;
	/// <summary>
	/// Saved by DyingSequence and handed to Die once the bounce and the after-death handlers are
	/// done.
	/// </summary>
	protected BattleEntity.DamageSourceType diedFromDamageType;
	protected BattleEntity diedFrom;
	/// <summary>
	/// Captured once in Awake; RestoreOriginalOrientation puts them back after carrying, death and
	/// resurrection.
	/// </summary>
	protected Quaternion originalOrientation;
	protected Vector3 originalScale;

	/// <summary>
	/// True during EndBounce, and then Moverable reports true even when the state or the base class
	/// would not allow movement.
	/// </summary>
	protected bool forceForcesUpdate;
	/// <summary>
	/// Counts down in FreezeSequence; each Jump press while frozen takes 0.1 s off it.
	/// freezeDuration is the value RefreshFreezeTime resets it to.
	/// </summary>
	protected float freezeTime;

	protected float freezeDuration;
	/// <summary>
	/// Non-null only while a freeze is running; ForceThaw uses it as the "is frozen" test.
	/// </summary>
	protected Coroutine freezeCoroutine;
    public Transform specialEffectParent;
    [Header("雪人")]
    public Vector3 snowManOffset;
    public string snowManIdleAnimation;
    public string[] snowManStruggleAnimation;
    public string snowManDestroyedAnimation;

    /// <summary>
    /// Non-null while a struggle animation plays, so TryPlaySnowManStruggleAnimation does not start
    /// one on top of another.
    /// </summary>
    protected Coroutine snowManStuggleCoroutine;
    
    /// <summary>
    /// While true, every diamond touched is switched to IngameCollectables.AdditionDiamond before
    /// it is collected.
    /// </summary>
    public bool useAddition;
    #endregion

    #region properties
    public bool isDizzy
    {
        get
        {
            return Dizzy > 0;
        }
    }
    /// <summary>
    /// Counted flag: true adds a level and false removes one without going below zero, so two sets
    /// of true followed by one false still count as adding speed.
    /// </summary>
    public bool IsAddingSpeed
    {
        get
        {
            return addingSpeed > 0;
        }

        set
        {
            if (value)
            {
                this.addingSpeed += 1;
            }
            else
            {
                this.addingSpeed = Mathf.Max(0, this.addingSpeed - 1);
            }
        }
    }
    /// <summary>
    /// Counted flag, but not clamped: each true must be matched by a false. A count of -1 logs an
    /// error and stays negative, so a following true only brings it back to 0.
    /// </summary>
    public bool Invincible
    {
        get
        {
            return invincibleCount > 0;
        }

        set
        {
            invincibleCount += value ? 1 : -1;
            if (invincibleCount < 0)
            {
                Logger.Error("Invincible count below zero! ( " + invincibleCount + ")", false);
            }
        }
    }
    /// <summary>
    /// While mounted, wall and roof contact come from the mount's collider, not the player's own.
    /// </summary>
    public override bool IsTouchingWall {
        get {
            if (IsMounted) {
                return Mount.IsTouchingWall;
            }
            return base.IsTouchingWall;
        }
    }
    public override bool IsTouchingRoof {
        get {
            if (IsMounted) {
                return Mount.IsTouchingRoof;
            }
            return base.IsTouchingRoof;
        }
    }
        
    /// <summary>
    /// Attaching a mount first frees the player from a spider net and ends giant form. Grounded is
    /// set while mounted, and physics is toggled off while a mount is set. Setting null only
    /// detaches, with no releases.
    /// </summary>
    public virtual IMount Mount {
        get {
            return this.currentMount;
        }
        set {
            if (value != null) {
                if (isTrappedBySpiderNet) {
                    ReleasePlayerBySpiderNet();
                }
                if (playerGiant) {
                    RestoreFromGiant();
                }
            }
            this.currentMount = value;
            IsGrounded = this.currentMount != null;
            EnablePhysics(this.currentMount == null);
        }
    }
    public bool IsReservedForCarrying { get; set; }
    public bool IsCarringOrReservedForCarring {
        get {
            return CurrentState == CharacterState.Carried || IsReservedForCarrying;
        }
    }
        
    /// <summary>
    /// true adds a lock; false removes one only while the count is positive, so the count does not
    /// go below zero.
    /// </summary>
    public bool PlayerInputDisabled {
        get {
            return inputDisabled > 0;
        }
        set {
            inputDisabled += value ? 1 : (inputDisabled <= 0 ? 0 : -1);
        }
    }
	/// <summary>
	/// A spider net hides one jump: with 2 stored and a trap active the getter reports 1. While
	/// mounted it reads and writes the mount's count. The setter stores the value as given, with no
	/// trap adjustment.
	/// </summary>
	public int JumpsAvailable 
    {
		get
        {
            int extraValue = 0;
            if (isTrappedBySpiderNet)
            {
                extraValue = 1;
            }
			if (IsMounted)
            {
				return Mount.JumpsAvailable - extraValue;
			}
			return jumpsAvailable - extraValue;
		}
		set
        {
			if (IsMounted)
            {
				Mount.JumpsAvailable = value;
			} 
            else 
            {
				jumpsAvailable = value;
			}
		}
	}

    public bool IsMounted
    {
        get
        {
            return currentMount != null;
        }
    }

    /// <summary>
    /// Turns an empty animation name into null.
    /// </summary>
    public string GetGlideAnimation {
        get {
            return string.IsNullOrEmpty(glideAnimation) ? null : glideAnimation;
        }
    }

    /// <summary>
    /// While mounted, the mount's root node stands in for the player's transform.
    /// </summary>
    public Transform PlayerRootTransform => IsMounted ? currentMount.GetRootNode().transform : transform;

    /// <summary>
    /// Called in order by StartDyingSequence; the first handler that returns true stops the death
    /// there, and the handlers after it are not called. CustomAfterDeathSequence works the same way
    /// just before Die.
    /// </summary>
    public List<System.Func<PlayerCharacter, BattleEntity.DamageSourceType, BattleEntity, bool>> CustomBeforeDeathSequence { get; private set; }
    public List<System.Func<PlayerCharacter, bool>> CustomAfterDeathSequence { get; private set; }
    /// <summary>
    /// Each entry gets tryActiveCustomizations called after a resurrection.
    /// </summary>
    public List<Booster> customizationBoosters { get; set; }

    public SkeletonAnimation snowManAnimationTarget { get; set; }
    public bool CanThrownHammer {
        get {
            return !changing;
        }
    }

    /// <summary>
    /// Counted flag backed by trapCount; false takes off one level, kept at zero or above.
    /// </summary>
    public bool isTrappedBySpiderNet {
        get { return trapCount > 0; }
        set 
        {
            if (value)
            {
                trapCount += 1;
            }
            else
            {
                trapCount = Mathf.Max(0, trapCount - 1);
            }
        }
    }
    /// <summary>
    /// Counted flag backed by giantCount, kept at zero or above in the same way.
    /// </summary>
    public bool playerGiant {
        get { return giantCount > 0; }
        set 
        {
            if (value)
            {
                giantCount += 1;
            }
            else
            {
                giantCount = Mathf.Max(0, giantCount - 1);
            }
        }
    }

    /// <summary>
    /// Cleared at the start of each TakeDamage. While it is false, a survivable Gap or OutOfScreen
    /// hit triggers a rescue; otherwise only the hurt sound plays.
    /// </summary>
    public bool hasSaved = false;

    protected bool canThrownHammer = true;

    #endregion

    #region monobehaviour methods
    /// <summary>
    /// The handler lists are created here, so handlers can only be registered after Awake. The
    /// original scale and rotation are captured before anything can change them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake ();
        sidedWith = Side.Player;
        CustomBeforeDeathSequence = new List<System.Func<PlayerCharacter, BattleEntity.DamageSourceType, BattleEntity, bool>>();
        CustomAfterDeathSequence = new List<System.Func<PlayerCharacter, bool>>();
        originalScale = transform.localScale;
        originalOrientation = transform.localRotation;
        Dizzy = 0;
        customizationBoosters = new List<Booster>();
    }

    public void HeroVisualsSetActive(bool active)
    {
        foreach (GameObject heroVisuals in heroVisualsList)
        {
            heroVisuals.SetActive(active);
        }
    }

    public override void StartRunning()
    {
        DoStartRunning();
    }

    /// <summary>
    /// The walking loop and the height-check coroutine start before base.StartRunning, and the
    /// stats are reset after it. With resurrectHealth 3, Health and MaxHealth both become 3 and
    /// resurrectHealth goes back to 0. Counters are zeroed directly, so no release side effects
    /// run.
    /// </summary>
    private void DoStartRunning()
    {
        walkingSound = SoundManager<GameSoundManager>.instance.PlayLoopSounds(walkAudio);
        StartCoroutine(StartRunningCheckY());
        base.StartRunning();
        int health = resurrectHealth == 0 ? GameDatas.GetStartingHealth() : resurrectHealth;
        this.Health = health;
        this.MaxHealth = health;
        resurrectHealth = 0;
        IsReservedForCarrying = false;
        ActAsPlayer = true;
        EnablePhysics(true, false);
        EnableCollisions(true);
        Dizzy = 0;
        trapCount = 0;
        giantCount = 0;
        invincibleCount = 0;
        addingSpeed = 0;
        inputDisabled = 0;
        if (SceneSingleton<UI_InGame>.DoesInstanceExist)
        {
            SceneSingleton<UI_InGame>.Instance.SetWeldarixBlood(Health);
        }
    }

    protected bool isCheckY = false;
    /// <summary>
    /// While y is at most killHeight + 1, it sets Invincible every frame, adding one level per
    /// frame. When the player rises above that, it zeroes the count outright, which also clears any
    /// invincibility stacked in the meantime. isCheckY marks this window for TakeDamage.
    /// </summary>
    IEnumerator StartRunningCheckY()
    {
        isCheckY = true;
        while (base.transform.position.y <= killHeight + 1f)
        {
            Invincible = true;
            yield return null;
        }
        invincibleCount = 0;
        isCheckY = false;
        yield return null;
    }

    /// <summary>
    /// While invincible, only Gap and OutOfScreen hits go further. With health left during the
    /// isCheckY window, the player is rescued and false is returned. Outside that window such a hit
    /// falls through to normal damage. Every other invincible case returns true with no damage
    /// applied.
    /// </summary>
    public override bool TakeDamage (int dmg, BattleEntity source, BattleEntity.DamageSourceType sourceType, WeaponHitPosition hitPosition = null)
    {
        hasSaved = false;
        if (Invincible) {
            if (sourceType == DamageSourceType.Gap || sourceType == DamageSourceType.OutOfScreen)
            {
                if (Health > 0)
                {
                    if (isCheckY)
                    {
                        SceneSingletonRequireExisting<IngameController>.Instance.SavePlayerWhenPlayerTakeDamage();
                        SceneSingletonRequireExisting<IngameController>.Instance.PlayerController.RecoverControl();
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            
        }

        // Losing control stuns for 1.5 s instead of doing damage.
        if (sourceType == DamageSourceType.LoseControl) {
            MakeCharacterDizzy(1.5f);
            return true;
        }

        // A frozen player thaws on positive damage, except damage from HailBoss or Snowball.
        if (source is HailBoss || source is Snowball || dmg <= 0 || CurrentState != CharacterState.Freeze) {
            // Not Affected by damage
        }
        else {
            ForceThaw();
        }
			
        var result = base.TakeDamage(dmg, source, sourceType);

        // A hit the player survives plays the hurt sequence. A fall or off-screen hit also asks
        // IngameController to rescue the player and give control back, and it frees a spider-net
        // trap.
        if (!result && Health > 0) {
		    // Player Hurt
            StartCoroutine(HurtSequence());
            if (sourceType == DamageSourceType.Gap || sourceType == DamageSourceType.OutOfScreen)
            {       
                if (!hasSaved)
                {
                    SceneSingletonRequireExisting<IngameController>.Instance.SavePlayerWhenPlayerTakeDamage();
                    SceneSingletonRequireExisting<IngameController>.Instance.PlayerController.RecoverControl();
                } 
                else
                {
                    SoundManager<GameSoundManager>.instance.PlaySoundOnce(hurtAudio);
                }
                // 蜘蛛网按1血跳过去
                if (isTrappedBySpiderNet)
                {
                    ReleasePlayerBySpiderNet();
                }
            }
            else
            {
               SoundManager<GameSoundManager>.instance.PlaySoundOnce(hurtAudio);
            }
        }
        // The health bar is refreshed on every path that reaches here, including a fatal hit.
        if (SceneSingleton<UI_InGame>.DoesInstanceExist)
        {
            SceneSingleton<UI_InGame>.Instance.SetWeldarixBlood(Health);
        }
        return result;
	}

	/// <summary>
	/// Plays the looping coma animation for 1.5 s, then writes Running to the state field directly.
	/// </summary>
	IEnumerator PlayerLoseControl() {
		PlayAnimation("coma", true, 0.3f);
		yield return new WaitForSeconds(1.5f);
		currentState = CharacterState.Running;
	}

	/// <summary>
	/// Only a living player can start dying. A before-death handler that returns true leaves the
	/// player alive, and the pause button stays enabled in that case.
	/// </summary>
	public override void StartDyingSequence(BattleEntity.DamageSourceType reason, BattleEntity source) {
        if (VitalityStatus != EntityVitalityStatus.Alive) {
			return;
		}
        foreach (var e in CustomBeforeDeathSequence) {
            if (e(this, reason, source)) {
                return;
            }
        }
        if (SceneSingleton<UI_InGame>.DoesInstanceExist)
        {
            SceneSingleton<UI_InGame>.Instance.SetPauseButtonInteractable(false);
        }
        base.StartDyingSequence(reason, source);
	}

	/// <summary>
	/// Order matters: unmounting and leaving animal form come first, so the fling acts on the
	/// player itself. The death cause is saved for Die, then time is slowed and the fling force is
	/// chosen by reason; for example, a Gap death uses endBoostForceGap.
	/// </summary>
	protected override IEnumerator DyingSequence(BattleEntity.DamageSourceType reason, BattleEntity source) {
		ForceUnmount();
        if (isAnimal)
        {
            AnimalRestoreToNormal();
        }

        if (SceneSingleton<UI_InGame>.DoesInstanceExist)
		{
			SceneSingleton<UI_InGame>.Instance.SetWeldarixBlood(0);
		}

        if (walkingSound != null)
        {
            walkingSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
        
        diedFromDamageType = reason;
		diedFrom = source;

		StartCoroutine(TimeSlowSequence(endBoostTimeSlowDurationStart, endBoostTimeSlowDurationEnd, endBoostTimeSlowMinScale));
        SoundManager<GameSoundManager>.instance.PitchBGMDown();
        // EndBounce
        ShowZombieState(true);
		DoEndBoostSequence(reason == DamageSourceType.OutOfScreen ? endBoostForceOnOutOfTheScreen : (reason == DamageSourceType.Gap? endBoostForceGap : endBoostForce));

		yield break;
	}

	/// <summary>
	/// Does nothing unless VitalityStatus is Zombie, so the fling is dropped for any other status.
	/// </summary>
	public void DoEndBoostSequence(Vector3 force) {
		if (VitalityStatus != EntityVitalityStatus.Zombie) {
			return;
		}
		StartCoroutine(EndBounceSequence(force));
	}

	/// <summary>
	/// Clears leftover additional force before the bounce, so only the death fling moves the body.
	/// The after-death chain starts once the bounce finishes.
	/// </summary>
	protected IEnumerator EndBounceSequence(Vector3 force) {
		PlayAnimation(dyingAnimation, true);
		SoundManager<GameSoundManager>.instance.PlaySoundOnce(dyingAudio);
		((IRunningMover)mover).AdditionalForce = Vector2.zero;
		yield return StartCoroutine(EndBounce(force));
		NotifyNextAfterDeathSequence();
	}

	/// <summary>
	/// Runs only in Zombie status. An after-death handler returning true stops Die from being
	/// called.
	/// </summary>
	protected void NotifyNextAfterDeathSequence() {
		if (VitalityStatus != EntityVitalityStatus.Zombie) {
			return;
		}
		foreach (var e in CustomAfterDeathSequence) {
			if (e(this)) {
				return;
			}
		}
		Die(diedFromDamageType, diedFrom);
	}

	/// <summary>
	/// Three phases. While the upward force lasts, collisions are off so the body passes through
	/// terrain. It then falls with collisions on until it is grounded or reaches killHeight.
	/// Finally it slides with x force equal to minus the target's speed, decaying to zero. The gap
	/// fillers stay active for the whole sequence.
	/// </summary>
	protected IEnumerator EndBounce(Vector2 force) {
		var target = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget;
		forceForcesUpdate = true;
		RestoreOriginalOrientation();
        IsGrounded = false;

        SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.ActivateFillGaps();
        EnablePhysics(false);
		var runningMover = ((IRunningMover)mover);
		var originalAcceleration = runningMover.Accelaration;
		runningMover.AdditionalForce = force;
		yield return new WaitForFixedUpdate(); // Just wait once to make sure the character's velocity change
		var charMover = (PlayerCharacterMover)mover;
		EnableCollisions(false);
		while (runningMover.AdditionalForce.y > 0) {
			charMover.BounceRising();
			yield return null;
		}
		EnableCollisions(true);
		Vector3 oldPosition;
		do {
			charMover.BounceFalling();
			yield return null;
                if (CalculateGrounding())
                {
				    break;
			    }
            oldPosition = transform.position;
		} while (oldPosition.y > killHeight);
		// The target's speed modifier tracks the slide: with a run speed of 8, a force of -8 gives
		// a modifier of 0, and -2 gives -6, so the target slows to a stop together with the body.
		var speed = -target.CurrentActualMoveSpeedInSeconds;
        runningMover.SetAdditionalForceX(speed);
		runningMover.Accelaration = UnityEngine.Mathf.Abs(speed) / endBoostSlideTime;
		PlayAnimation(faceplantAnimation, true);
		while (!Mathf.Approximately(runningMover.AdditionalForce.x, 0f)) {
			charMover.BounceSliding();
			IsGrounded = runningMover.IsGrounded;
			target.SetTemporarySpeedModifier(Mathf.Abs(runningMover.AdditionalForce.x) - target.CurrentRunSpeedInSeconds);
			yield return null;
		}

        target.SetTemporarySpeedModifier(Mathf.Abs(runningMover.AdditionalForce.x) - target.CurrentRunSpeedInSeconds);
        yield return new WaitForSeconds(waitAfterEndBoost);
        runningMover.Accelaration = originalAcceleration;
        IsGrounded = true;
        forceForcesUpdate = false;
        SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.DeactivateFillGaps();
        // Once the slide has settled, the target is paused; Resurrect decides whether it stays
        // paused.
        target.Paused = true;
    }

    /// <summary>
    /// Waits while the game is paused, then uses real time because timeScale itself slows
    /// deltaTime. t rises at 1 / duration per second. timeScale blends 1 toward minscale along an
    /// eased curve; with minscale 0.1 and an eased value of 0.5, timeScale is 0.55. The second loop
    /// eases back, and timeScale ends at exactly 1.
    /// </summary>
    protected IEnumerator TimeSlowSequence(float startDuration, float endDuration, float minscale) {
        while (SceneSingletonRequireExisting<IngameController>.Instance.Paused) {
            yield return null;
        }
        var t = 0f;
        var add = 1f / startDuration;
        var isActive = true;
        var previousTime = Time.realtimeSinceStartup;
        while (isActive) {
            // Clamping t to 1 and running one more pass makes the last frame land exactly on the
            // target scale.
            if (t >= 1) {
                isActive = false;
                t = 1f;
            }

            var timedelta = Time.realtimeSinceStartup - previousTime;
            previousTime = Time.realtimeSinceStartup;
            var curr = UtilityFunctions.TweenExponentialOut(t);
            Time.timeScale = curr * minscale + 1f*(1f - curr);
            t += add * timedelta;
            yield return null;
        }
        t = 0f;
        isActive = true;
        add = 1f / endDuration;
        while (isActive) {
            if (t >= 1) {
                isActive = false;
                t = 1f;
            }
            var timedelta = Time.realtimeSinceStartup - previousTime;
            previousTime = Time.realtimeSinceStartup;
            float curr = UtilityFunctions.TweenExponentialIn(t);

            Time.timeScale = curr*1f + (1f - curr) * minscale;
            t += add * timedelta;
            yield return null;
        }
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Marks the player dead, stops every coroutine on this component, clears the status effects
    /// and reports the death to IngameController.
    /// </summary>
    public override void Die(BattleEntity.DamageSourceType reason, BattleEntity source) {
        VitalityStatus = BattleEntity.EntityVitalityStatus.Dead;
        StopAllCoroutines();
        resetCharacterState();
        SceneSingletonRequireExisting<IngameController>.Instance.PlayerDied();
    }


    /// <summary>
    /// Does nothing for a living player. The target stays paused only in mission mode when the
    /// mission is complete and the tutorial sequence is not active; otherwise running resumes.
    /// Jumps are refilled before the forced double jump.
    /// </summary>
    public void Resurrect(bool destoryEnemy = true) {
        if (VitalityStatus == EntityVitalityStatus.Alive) {
            return;
        }
        if (destoryEnemy)
        {
            UtilityFunctions.DestroyEnemiesAroundArea(this, this.transform.position, defaultEnemyClearRadius);
        }
        SoundManager<GameSoundManager>.instance.PitchBGMUp(BGMType.IngameRunning);
        diedFrom = null;
        ShowZombieState(false);
        diedFromDamageType = DamageSourceType.Unknown;
        var target = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget;
		target.Paused = GameController.CurrentGameMode == GameController.GameMode.Mission && Singleton<GameState>.Instance.MissionStatus.IsCurrentMissionCompleted && !Singleton<CustomSequenceManager>.Instance.IsCustomSequenceActive(typeof(IngameTutorialSequence).ToString());
        jumpsAvailable = MaxJumps;
        target.SetTemporarySpeedModifier(0f);
        RestoreOriginalOrientation();
        // StartRunningAfterDeath starts DoubleJumpAfterResurrection.
        StartRunningAfterDeath();
    }

    /// <summary>
    /// Resets run state first, then reapplies booster customizations, then forces the double jump.
    /// </summary>
    public void StartRunningAfterDeath()
    {
        DoStartRunning();
        for (int i = 0; i < customizationBoosters.Count; i++)
        {
            customizationBoosters[i].tryActiveCustomizations();
        }
        StartCoroutine(DoubleJumpAfterResurrection());
    }

    /// <summary>
    /// Checks run in order: carried or lost control, not alive, frozen, mounted, and out of jumps.
    /// While frozen, each press takes 0.1 s off the freeze and plays a struggle animation. The jump
    /// keeps the current horizontal additional force and sets the upward speed to jumpForce.
    /// </summary>
    public override IEnumerator Jump() {
        if (CurrentState == CharacterState.Carried || CurrentState == CharacterState.LoseControl) {
            yield break;
        }

        if (VitalityStatus != BattleEntity.EntityVitalityStatus.Alive) {
            yield break;
        }

        if (CurrentState == CharacterState.Freeze) {
            freezeTime -= 0.1f;
            TryPlaySnowManStruggleAnimation();
            yield break;
        }
		
		if (IsMounted) {
			Mount.DoJump();
			yield break;
		}

		if (JumpsAvailable <= 0) {
			yield break;
		}
		
        var force = ((IRunningMover)mover).AdditionalForce.x * Vector3.right;
        SetForce(force + Vector3.up * jumpForce);
        yield return StartCoroutine(base.Jump());
        // The field, not the property: a spider net's hidden jump would be taken off twice.
        jumpsAvailable--;
        yield return new WaitForFixedUpdate(); // The physics system needs exactly one frame to update the character's position with the jump speed
    }

    /// <summary>
    /// In a spider net, the first jump is passed on to the net.
    /// </summary>
    protected override void JumpedOnce() {
        base.JumpedOnce();
        SoundManager<GameSoundManager>.instance.PlaySoundOnce(firstJumpAudio);

        if (isTrappedBySpiderNet)
        {
            spiderNet.Jump();
        }
        Singleton<EventController>.Instance.EventOccurred(GameEvent.PlayerJumpedOnce);
    }

	protected override void JumpedTwice() {
		base.JumpedTwice();
		SoundManager<GameSoundManager>.instance.PlaySoundOnce(secondJumpAudio);
		Singleton<EventController>.Instance.EventOccurred(GameEvent.PlayerJumpedTwice);
	}

	/// <summary>
	/// A dead player lands with no sound.
	/// </summary>
	public override IEnumerator Land()
	{
		if (VitalityStatus != BattleEntity.EntityVitalityStatus.Alive)
		{
			yield break;
		}

		SoundManager<GameSoundManager>.instance.PlaySoundOnce(landingAudio);
		yield return base.Land();
	}

	protected override IEnumerator Attack() {
		if (IsCommonLogicOverridden()) {
            yield break;
        }
		SoundManager<GameSoundManager>.instance.PlaySoundOnce(attackAudio);	

		yield return base.Attack();
	}

    /// <summary>
    /// While mounted, the bounce goes to the mount and jumps are not refilled. Otherwise one jump
    /// is left, so a second jump is still possible after a bounce.
    /// </summary>
    public override void Bounce(Vector3 force) {
		if (IsMounted) {
			Mount.Bounce(force);
			return;
		}
		base.Bounce(force);
		JumpsAvailable = MaxJumps - 1;
		StartCoroutine(PlayBounceSequence(this.secondJumpAnimation));
    }


    /// <summary>
    /// Triggered at the start of every frame the player is grounded
    /// Can be used for subclasses for to create event triggers
    /// </summary>
    protected override void TouchedGround()
    {
        // Uses the property, so a mounted player refills the mount's jumps.
        JumpsAvailable = MaxJumps;
    }

	/// <summary>
	/// Calls Jump on the player that IngameController holds, twice,
	/// waitTimeBetweenJumpsOnResurrection scaled seconds apart. Jumps were refilled just before, so
	/// the second call can use the next jump.
	/// </summary>
	public  IEnumerator DoubleJumpAfterResurrection() {
		StartCoroutine(SceneSingletonRequireExisting<IngameController>.Instance.Player.Jump());
        yield return new WaitForSeconds(waitTimeBetweenJumpsOnResurrection);
		StartCoroutine(SceneSingletonRequireExisting<IngameController>.Instance.Player.Jump());
        yield break;
	}

	/// <summary>
	/// Has an effect only while mounted.
	/// </summary>
	public virtual void HoldingActionToggled(bool holding) {
		if (IsMounted) {
			Mount.HoldingActionToggled(holding);
		}
	}
	
	public void ForceUnmount() {
		if (IsMounted) {
			Mount.UnmountPlayer(false);
		}
	}

	/// <summary>
	/// This is how we collect collectables, bye the way
	/// </summary>
	/// <param name="coll">Coll.</param>
	protected void OnTriggerEnter(Collider coll)
	{
		// Dead can not get anything
		if (VitalityStatus == EntityVitalityStatus.Dead) {
			return;
		}

		// When useAddition is set, a diamond resource is switched to AdditionDiamond before
		// Collect, so Collect receives the changed type.
		var item = coll.GetComponent<Collectable>();
		if (item != null)
		{
            if (item is CollectableResource && item.collectType == Collectable.CollectType.diamond  && useAddition)
            {
                var resource = item as CollectableResource;
                resource.ingameCollectables = IngameCollectables.AdditionDiamond;
            }
			item.Collect(this);
		}
	}

    /// <summary>
    /// State checks run only for a living, uncarried, unmounted player whose movement has started.
    /// The kill-bound check runs every frame.
    /// </summary>
    protected override void Update()
    {
        if (VitalityStatus == EntityVitalityStatus.Alive 
            && CurrentState != CharacterState.Carried 
            && mover.MovingStarted
            && currentMount == null)
        {
            CheckCurrentState();
        }
        CheckPositionIfDead();
    }

    #endregion

    #region 状态

    /// <summary>
    /// Pauses every booster for 2 s of scaled time, then resumes them.
    /// </summary>
    IEnumerator SilentSequence() {
		var player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
		player.PauseSkills(null);
		float timer = 0f;
		while (timer < 2f) {
			timer += Time.deltaTime;
			yield return null;
		}
		player.ResumeSkills();
		yield return null;
	}

    /// <summary>
    /// When carried, running coroutines are stopped and status effects cleared. When released, the
    /// state becomes Jumping and orientation is restored; the walking sound is unpaused later by
    /// Run.
    /// </summary>
    public virtual void MakeCharacterCarried(bool carried) {
        if (carried) {
            if (walkingSound != null)
            {
                walkingSound.setPaused(true);
            } 
            EnablePhysics(false, false);
            StopAllCoroutines();
            // Set after the reset, as a thaw there would block it before and replace it after.
            resetCharacterState();
            CurrentState = CharacterState.Carried;
        } else {
            EnablePhysics(true, false);
            CurrentState = CharacterState.Jumping;
            RestoreOriginalOrientation();
        }    
    }
    #endregion



	#region Physics
	public void RestoreOriginalOrientation() {
		transform.localScale = originalScale;
		transform.localRotation = originalOrientation;
	}

	public void EnablePhysics(bool enable, bool force = false) {
	}

	public void EnableCollisions(bool enable) {
		((PlayerCharacterMover)mover).ControllerEnabled = enable;
	}

	/// <summary>
	/// Plays or stops dyingParticles if they are set, and switches to the looping idle animation
	/// either way.
	/// </summary>
	protected void ShowZombieState(bool show) {
		if (dyingParticles != null) {
			if (show) {
				dyingParticles.Play();
			} else {
				dyingParticles.Stop();
			}
		}
		PlayAnimation("idle", true);
    }


    /// <summary>
    /// Ignored unless the player is alive. While mounted the force goes to both the mount and the
    /// player's own mover.
    /// </summary>
    public override void SetForce(Vector3 force)
    {
        if (VitalityStatus != EntityVitalityStatus.Alive)
        {
            return;
        }
        if (IsMounted)
        {
            Mount.SetForce(force);
        }
        base.SetForce(force);
    }

    public override Vector3 GetForce()
    {
        if (IsMounted)
        {
            return Mount.GetForce();
        }
        return base.GetForce();
    }

    /// <summary>
    /// Carried players are held still unless forceForcesUpdate is set during the death bounce.
    /// </summary>
    public override bool Moverable {
		get {
			return forceForcesUpdate || (CurrentState != CharacterState.Carried && base.Moverable);
		}
	}
	#endregion

	#region Inter-Level Translation



	/// <summary>
	/// Skipped when not alive or reserved for carrying. With killHeight -5, a y of -6.2 is clamped
	/// to -5 before 1 Gap damage is dealt. Otherwise, being more than killDistanceXFromTarget ahead
	/// of the target's x deals 1 OutOfScreen damage.
	/// </summary>
	protected void CheckPositionIfDead() {
		if (VitalityStatus != EntityVitalityStatus.Alive || IsReservedForCarrying ) {
			return;
		}
		if (transform.position.y <= killHeight) {
			transform.position = new Vector3(transform.position.x, killHeight);
			TakeDamage(1, null, DamageSourceType.Gap);
		} else {
			var target = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget;
			if (transform.position.x - target.GetTargetPosition().x > killDistanceXFromTarget) {
				TakeDamage(1, null, DamageSourceType.OutOfScreen);
				return;
			}
		}
	}
    #endregion

    #region 通用
    /// <summary>
    /// Both helpers read the mover's collider shape.
    /// </summary>
    public float GetCharacterColliderRadius()
    {
        return mover.Radius;
    }

    public Vector3 GetCharacterColliderCenter()
    {
        return mover.Center;
    }

    /// <summary>
    /// Pause all player skills except the "exception". For example, sometimes the player gets trapped in a spider net, but we don't want to pause the extension booster
    /// </summary>
    /// <param name="exception">The booster that keeps running.</param>
    public void PauseSkills(Booster exception = null)
    {
        // Null entries in the booster list are skipped.
        var boosters = SceneSingletonRequireExisting<IngameController>.Instance.BoosterInstances;
        foreach (Booster booster in boosters)
        {
            if (booster != null && booster != exception)
            {
                booster.PauseBooster();
            }
        }
    }

    /// <summary>
    /// Resumes every non-null booster; there is no exception here, unlike PauseSkills.
    /// </summary>
    public void ResumeSkills(bool isForce = false)
    {
        var boosters = SceneSingletonRequireExisting<IngameController>.Instance.BoosterInstances;
        foreach (Booster booster in boosters)
        {
            if (booster != null)
            {
                booster.ResumeBooster(isForce);
            }
        }
    }
    #endregion

    #region 兽化
    /// <summary>
    /// Ignored while invincible or when changeTime is zero or less. A mount is dropped. A player
    /// who is actually carried, not just reserved, is released. All boosters pause until
    /// AnimalRestoreToNormal resumes them.
    /// </summary>
    public override void ChangeToAnimal(float changeTime)
    {
        if (Invincible || changeTime <= 0)
        {
            return;
        }
        base.ChangeToAnimal(changeTime);
        this.IsDisarmed = false;
        if (IsMounted)
        {
            ForceUnmount();
        }
        if (IsCarringOrReservedForCarring)
        {
            if (!IsReservedForCarrying)
            {
                MakeCharacterCarried(false);
            }
        }
        PauseSkills(null);
    }

    public override void AnimalRestoreToNormal()
    {
        base.AnimalRestoreToNormal();
        ResumeSkills();
    }
    #endregion

    #region Dizzy
    /// <summary>
    /// Each call adds a level with its own timer. Calls of 1.5 s and 3 s give levels 1 and then 2;
    /// after 1.5 s the level is 1, and after 3 s it is 0, input is restored and running resumes.
    /// </summary>
    public virtual void MakeCharacterDizzy(float duration)
    {
        if (duration > 0)
        {
            MakeCharacterDizzy(true);
            StartCoroutine(DizzyDuartion(duration));
        }
    }

    /// <summary>
    /// Counts down in scaled time.
    /// </summary>
    protected IEnumerator DizzyDuartion(float time)
    {
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
        }
        MakeCharacterDizzy(false);
    }

    /// <summary>
    /// Thaw, spider-net release and giant restore go through methods with side effects, and each
    /// runs only when that state is active. Dizziness and input locks are zeroed directly, without
    /// starting Run.
    /// </summary>
    protected void resetCharacterState()
    {
        ForceThaw();

        if (isTrappedBySpiderNet)
        {
            ReleasePlayerBySpiderNet();
        }

        if (playerGiant)
        {
            RestoreFromGiant();
        }

        if (isDizzy)
        {
            Dizzy = 0;
        }
        inputDisabled = 0;
    }
    /// <summary>
    /// Entering dizziness sets the Dizzy state each time and disables input on the first level.
    /// Leaving it only resumes running and enables input once the counter reaches zero.
    /// </summary>
    protected virtual void MakeCharacterDizzy(bool dizzy)
    {
        if (dizzy)
        {
            Dizzy++;

            if (isDizzy)
            {
                CurrentState = CharacterState.Dizzy;
                PlayAnimation(dizzyAnimation, true);
                // Input is disabled once, on the first dizzy level, as leaving dizziness
                // releases it once.
                if (Dizzy == 1)
                {
                    PlayerInputDisabled = true;
                }
            }
        }
        else
        {
            if (isDizzy)
            {
                // Decrements only while positive, so the counter does not go below zero.
                Dizzy--;
            }
            if (!isDizzy)
            {
                // Running resumes only if the state is still Dizzy, so a state set in the meantime
                // is left alone.
                if (CurrentState.Equals(CharacterState.Dizzy)
                    && VitalityStatus.Equals(EntityVitalityStatus.Alive))
                {
                    StartCoroutine(Run());
                }
                PlayerInputDisabled = false;
            }
        }
        
    }

    /// <summary>
    /// Drops every dizzy level at once and zeroes the input lock count, which also clears locks
    /// taken for other reasons.
    /// </summary>
    public void ClearDizzyToNormal()
    {
        if (isDizzy)
        {
            Dizzy = 0;
        }
        if (!isDizzy)
        {
            if (CurrentState.Equals(CharacterState.Dizzy)
                && VitalityStatus.Equals(EntityVitalityStatus.Alive))
            {
                StartCoroutine(Run());
            }
            inputDisabled = 0;
        }
    }

    #endregion

    #region Hurt
    /// <summary>
    /// Waits until the hurt animation stops playing, then returns to running.
    /// </summary>
    public virtual IEnumerator HurtSequence()
    {
        PlayAnimation(hurtAnimation, false);
        while (AnimationTarget.IsPlaying(hurtAnimation))
        {
            yield return null;
        }
        StartCoroutine(Run());
    }
    #endregion

    #region Run
    /// <summary>
    /// The dizzy animation wins over the walk animation. An animation that is already playing is
    /// not restarted. The walking loop is unpaused only when the game is not paused and sound
    /// effects are enabled.
    /// </summary>
    public override IEnumerator Run()
    {
        if (IsCommonLogicOverridden())
        {
            yield break;
        }
        CurrentState = CharacterState.Running;
        string anim = string.Empty;
        if (isDizzy)
        {
            anim = dizzyAnimation;
        }
        else
        {
            anim = GetWalkAnimation();
        }
        if (!string.IsNullOrEmpty(anim) && !AnimationTarget.IsPlaying(anim))
        {
            PlayAnimation(anim, true, 0.3f);
        }
        if (!UtilityFunctions.IsNull(walkingSound) && !SceneSingletonRequireExisting<IngameController>.Instance.Paused && Singleton<GameController>.Instance.SFXEnable)
        {
            walkingSound.setPaused(false);
        }
        
    }
    #endregion

    #region 雪人冰冻
    /// <summary>
    /// Ignored while invincible, not alive, or already frozen. The snowman effect is attached under
    /// specialEffectParent at snowManOffset.
    /// </summary>
    public void StartFreezeSequence(float duration, SkeletonAnimation snowManAnimation)
    {
        if (Invincible || VitalityStatus != EntityVitalityStatus.Alive || CurrentState == CharacterState.Freeze)
        {
            return;
        }
        snowManAnimationTarget = snowManAnimation;
        snowManAnimationTarget.transform.parent = specialEffectParent;
        snowManAnimationTarget.transform.localPosition = snowManOffset;
        freezeCoroutine = StartCoroutine(FreezeSequence(duration));
    }

    /// <summary>
    /// canChangeCharacterState is cleared for the whole freeze, which locks the state. The
    /// countdown can be shortened by Jump or reset by RefreshFreezeTime before it ends in
    /// ForceThaw.
    /// </summary>
    public IEnumerator FreezeSequence(float duration)
    {
        snowManAnimationTarget.gameObject.SetActive(true);
        UtilityFunctions.PlayAnimation(snowManAnimationTarget, snowManIdleAnimation, true, 0.3f);
        CurrentState = CharacterState.Freeze;
        canChangeCharacterState = false;

        freezeDuration = duration;
        freezeTime = freezeDuration;
        while (freezeTime > 0)
        {
            freezeTime -= Time.deltaTime;
            yield return null;
        }
        ForceThaw();
    }

    /// <summary>
    /// Resets the countdown to the full duration given, not to the time left.
    /// </summary>
    public void RefreshFreezeTime(int duration)
    {
        freezeDuration = duration;
        RefreshFreezeTime();
    }

    public void RefreshFreezeTime()
    {
        freezeTime = freezeDuration;
    }

    public void TryPlaySnowManStruggleAnimation()
    {
        if (snowManStuggleCoroutine == null)
        {
            snowManStuggleCoroutine = StartCoroutine(PlaySnowManStruggleAnimationSequence());
        }
    }

    /// <summary>
    /// Plays one random struggle clip once, then goes back to the idle loop and frees the slot.
    /// </summary>
    public IEnumerator PlaySnowManStruggleAnimationSequence()
    {
        var currentAnimation = UtilityFunctions.GetRandomEntryFromList(snowManStruggleAnimation);
        UtilityFunctions.PlayAnimation(snowManAnimationTarget, currentAnimation, false, 0.3f);
        while (snowManAnimationTarget.IsPlaying(currentAnimation))
        {
            yield return null;
        }
        UtilityFunctions.PlayAnimation(snowManAnimationTarget, snowManIdleAnimation, true, 0.3f);
        snowManStuggleCoroutine = null;
    }

    /// <summary>
    /// Does nothing when no freeze is running.
    /// </summary>
    public void ForceThaw()
    {
        if (freezeCoroutine != null)
        {
            StopCoroutine(freezeCoroutine);
            ThawPlayer();
        }
    }

    /// <summary>
    /// The struggle clip is stopped before the destroy animation starts, and the state goes back to
    /// Running at once, without waiting for the animation.
    /// </summary>
    protected void ThawPlayer()
    {
        if (snowManStuggleCoroutine != null)
        {
            StopCoroutine(snowManStuggleCoroutine);
            snowManStuggleCoroutine = null;
        }

        StartCoroutine(ThawAnimationSequence());
        canChangeCharacterState = true;
        CurrentState = CharacterState.Running;
        freezeCoroutine = null;
    }

    /// <summary>
    /// Keeps a local reference and clears the field first, so a new freeze can set its own snowman
    /// while this one plays out and goes back to the pool.
    /// </summary>
    protected IEnumerator ThawAnimationSequence()
    {
        var snowMan = snowManAnimationTarget;
        snowManAnimationTarget = null;
        UtilityFunctions.PlayAnimation(snowMan, snowManDestroyedAnimation, false, 0.3f);
        while (snowMan.IsPlaying(snowManDestroyedAnimation))
        {
            yield return null;
        }
        snowMan.gameObject.SetActive(false);
        ObjectPool.Return(ref snowMan);
    }
    #endregion

    #region 豪华版积分
    public void UseResourceAddition()
    {
        useAddition = true;
    }

    public void StopResourceAddition()
    {
        useAddition = false;
    }
    #endregion

    #region 急速状态
    /// <summary>
    /// Restarting Run switches between the walk and boost animations straight away.
    /// </summary>
    public void ConfirmAddSpeed()
    {
        IsAddingSpeed = true;
        StartCoroutine(Run());
    }

    public void ResumeSpeed()
    {
        IsAddingSpeed = false;
        StartCoroutine(Run());
    }

    /// <summary>
    /// An empty boost animation name becomes null, and Run then leaves the current animation as it
    /// is.
    /// </summary>
    protected override string GetWalkAnimation()
    {
        if (IsAddingSpeed)
        {
            return string.IsNullOrEmpty(addSpeedAnimation) ? null : addSpeedAnimation;
        }
        else
        {
            return base.GetWalkAnimation();
        }
    }
    #endregion

    #region 蜘蛛网捕捉
    protected float trapDuration = 0;
    protected float trapTimer = 0;
    protected int trapCount;
    protected Coroutine trapCoroutine = null;
    protected SpiderNetBoss spiderNet = null;

    /// <summary>
    /// Starts a new trap when not trapped or when no trap sequence exists. Otherwise the timer is
    /// reset to the new duration; the durations are not added.
    /// </summary>
    public void TryTrapPlayerBySpiderNet(float duration, SpiderNetBoss net)
    {
        if (!isTrappedBySpiderNet || trapCoroutine == null)
        {
            trapCoroutine = StartCoroutine(TrapPlayerSequence(duration, net));
        } 
        else
        {
            RefresheTrapTime(duration);
        }
    }

    protected IEnumerator TrapPlayerSequence(float duration, SpiderNetBoss net)
    {
        RefresheTrapTime(duration);
        TrapPlayerBySpiderNet(net);
        while (trapTimer > 0)
        {
            trapTimer -= Time.deltaTime;
            yield return null;
        }
        ReleasePlayerBySpiderNet();
    }

    /// <summary>
    /// A trapped player is taken off any mount.
    /// </summary>
    protected void TrapPlayerBySpiderNet(SpiderNetBoss net)
    {
        isTrappedBySpiderNet = true;
        if (IsMounted)
        {
            ForceUnmount();
        }
        spiderNet = net;
    }
    /// <summary>
    /// spiderNet is dereferenced, so callers check isTrappedBySpiderNet first. One trap level is
    /// removed, the net is told to die, and the trap sequence is stopped.
    /// </summary>
    public void ReleasePlayerBySpiderNet()
    {
        isTrappedBySpiderNet = false;
        spiderNet.StartDyingSequence(DamageSourceType.Unknown, null);
        spiderNet = null;
        trapDuration = 0f;
        if (trapCoroutine != null)
        {
            StopCoroutine(trapCoroutine);
        }
        trapCoroutine = null;
    }

    protected void RefresheTrapTime(float duration)
    {
        trapDuration = duration;
        trapTimer = trapDuration;
    }
    #endregion

    #region 巨大化
    protected float giantDuration = 0;
    protected float giantTimer = 0;
    protected float giantDamageRate = 0;
    protected int giantCount;
    protected Coroutine giantCoroutine = null;

    /// <summary>
    /// If already giant, or a sequence is still waiting for carrying to end, only the timer
    /// restarts with the new duration. damageRate is stored only for a new sequence.
    /// </summary>
    public void TryGiant(float scale, float transformDuration, float duration, float damageRate = 0.5f)
    {
        if (playerGiant || giantCoroutine != null)
        {
            RefreshGiantTime(duration);
        }
        else
        {
            giantDamageRate = damageRate;
            giantCoroutine = StartCoroutine(GiantSequence(scale, transformDuration, duration));
        }
    }

    /// <summary>
    /// The boss damage-rate bonus and one invincibility level are added here and taken back in
    /// RestoreFromGiant.
    /// </summary>
    protected void GiantPlayer()
    {
        playerGiant = true;
        if (IsMounted)
        {
            ForceUnmount();
        }
        if (giantDamageRate > 0 && SceneSingletonRequireExisting<IngameController>.Instance.BossInstance != null)
        {
            SceneSingletonRequireExisting<IngameController>.Instance.BossInstance.addDamageRate(giantDamageRate);
        }
        Invincible = true;
    }

    /// <summary>
    /// Removes the same damage rate that was added. Scale is set to Vector3.one, not to
    /// originalScale, and one invincibility level is removed.
    /// </summary>
    protected void RestoreFromGiant()
    {
        playerGiant = false;
        if (giantCoroutine != null) {
            StopCoroutine(giantCoroutine);
            giantCoroutine = null;
        }
        if (giantDamageRate > 0 && SceneSingletonRequireExisting<IngameController>.Instance.BossInstance != null)
        {
            SceneSingletonRequireExisting<IngameController>.Instance.BossInstance.addDamageRate(-giantDamageRate);
        }
        transform.localScale = Vector3.one;
        Invincible = false;
    }

    public void ForceRestoreFromGiant()
    {
        RestoreFromGiant();
    }

    /// <summary>
    /// Waits until carrying is over. While growing, gaps are filled and skills are paused, and the
    /// growth runs in unscaled time at a rate of 1 / transformDuration, so 0.5 s gives a rate of 2.
    /// Giant time is counted in scaled time. At the end the player shrinks, is restored, and
    /// enemies nearby are destroyed.
    /// </summary>
    protected IEnumerator GiantSequence(float scale, float transformDuration, float duration)
    {
        while (IsCarringOrReservedForCarring)
        {
            yield return null;
        }
        GiantPlayer();
        Vector3 originScaleForGiant = transform.localScale;
        StartCoroutine(Jump());
        SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.ActivateFillGaps();
        SceneSingletonRequireExisting<IngameController>.Instance.SkillPaused = true;

        yield return UtilityFunctions.IgnoreTimeScaleScaleTo(transform, originScaleForGiant, new Vector3(scale, scale, scale), 1 / transformDuration);
        SceneSingletonRequireExisting<IngameController>.Instance.SkillPaused = false;
        SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.DeactivateFillGaps();

        giantDuration = duration;
        giantTimer = 0;
        while (giantTimer < giantDuration)
        {
            giantTimer += Time.deltaTime;
            yield return null;
        }
        StartCoroutine(Jump());
        yield return UtilityFunctions.ScaleTo(transform, transform.localScale, originScaleForGiant, 1 / transformDuration);
        RestoreFromGiant();
        SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.ActivateFillGaps();
        SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.DeactivateFillGaps();
        UtilityFunctions.DestroyEnemiesAroundArea(this, this.transform.position, defaultEnemyClearRadius);
    }

    /// <summary>
    /// Restarts the giant timer from zero with the new length.
    /// </summary>
    protected void RefreshGiantTime(float duration)
    {
        giantDuration = duration;
        giantTimer = 0;
    }
    #endregion
}
