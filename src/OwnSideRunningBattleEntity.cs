/*
 * Drives a running and jumping character's state machine on top of a mover that is cast to
 * IRunningMover. Update polls grounding every frame. A fresh touchdown calls TouchedGround and, if
 * the character was Jumping or Bouncing, starts Land, which plays the landing animation and then
 * hands control back to Run. Losing the ground only counts after two fixed steps confirm it. Most
 * entry points stop early through IsCommonLogicOverridden.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;
using Object = UnityEngine.Object;
using VitalityStatus = BattleEntity.EntityVitalityStatus;

public abstract class OwnSideRunningBattleEntity : OwnSideBattleEntity
{
    public enum CharacterState
    {
        Idle,
        Carried,
        Running,
        Jumping,
        Bouncing,
        Landing,
        Attacking,
        Dizzy,
        Freeze,
        LoseControl
    }

    public CharacterState currentState;
    public string walkAnimation;
    public string landingAnimation;
    public string firstJumpAnimation;
    public string secondJumpAnimation;
    public string attackAnimation;
    protected FMOD.Studio.EventInstance walkingSound;
    public ParticleSystem[] doubleJumpParticles;
    /// <summary>
    /// While false, the CurrentState setter drops every write, so coroutines that set CurrentState
    /// leave the old state in place; the public currentState field can still be written directly.
    /// </summary>
    protected bool canChangeCharacterState = true;
    [Header("OwnSideRunningBattleEntity")]
    public float jumpForce = 30;
    public float minHeight = -8;

    public CharacterState CurrentState
    {
        get => currentState;
        set
        {
            if (canChangeCharacterState)
                currentState = value;
        }
    }

    public virtual bool IsGrounded { get; protected set; }

    public virtual bool IsTouchingWall => ((IRunningMover)mover).IsTouchingWall;

    public virtual bool IsTouchingRoof => ((IRunningMover)mover).IsTouchingRoof;

    /// <summary>
    /// An empty name is turned into null, so callers only need a null check to skip playing.
    /// </summary>
    protected virtual string GetLandingAnimation()
    {
        return string.IsNullOrEmpty(landingAnimation) 
            ? null 
            : landingAnimation;
    }

    protected virtual string GetWalkAnimation()
    {
        return string.IsNullOrEmpty(walkAnimation)
            ? null
            : walkAnimation;
    }

    protected virtual string GetFirstJumpAnimation()
    {
        return string.IsNullOrEmpty(firstJumpAnimation)
            ? null 
            : firstJumpAnimation;
    }

    protected virtual string GetSecondJumpAnimation()
    {
        return string.IsNullOrEmpty(secondJumpAnimation)
            ? null
            : secondJumpAnimation;
    }

    protected virtual void Update()
    {
        if (IsCommonLogicOverridden())
            return;
        CheckCurrentState();
    }

    public override void StartRunning()
    {
        base.StartRunning();
        StartCoroutine(Run());
    }

    protected void CheckCurrentState()
    {
        if (IsCommonLogicOverridden())
            return;

        // hardLanded is true only on the frame where grounding goes from false to true, so Land
        // starts once per touchdown.
        var isGrounded = CalculateGrounding();
        var hardLanded = false;

        if (isGrounded && !IsGrounded)
        {
            IsGrounded = true;
            TouchedGround();
            hardLanded = true;
        }
        
        // The switch to not grounded is deferred to CheckGrounding, so IsGrounded stays true for
        // at least two fixed steps after the mover stops reporting ground.
        if (!isGrounded && IsGrounded)
            StartCoroutine(CheckGrounding());

        if (!hardLanded)
            return;
        if (CurrentState == CharacterState.Jumping || CurrentState == CharacterState.Bouncing)
            StartCoroutine(Land());
    }

    protected virtual void TouchedGround()
    {
    }

    /// <summary>
    /// If either of the two fixed-step checks sees ground again, IsGrounded stays true and the
    /// brief loss of contact is ignored.
    /// </summary>
    protected IEnumerator CheckGrounding()
    {
        yield return new WaitForFixedUpdate();
        if (CalculateGrounding())
            yield break;
        yield return new WaitForFixedUpdate();
        if (CalculateGrounding())
            yield break;
        IsGrounded = false;
    }

    protected virtual bool CalculateGrounding()
    {
        return ((IRunningMover)mover).IsGrounded;
    }

    public virtual IEnumerator Run()
    {
        if(IsCommonLogicOverridden())
            yield break;

        CurrentState = CharacterState.Running;

        var anim = GetWalkAnimation();
        if(anim != null)
        {
            // Skipping an animation that is already playing keeps repeated Run calls, such as
            // after Land or Attack, from restarting the walk loop.
            if (!AnimationTarget.IsPlaying(anim))
                PlayAnimation(anim, true, 0.3f);
        }

        // The walking sound resumes only if its instance exists, the game is not paused and SFX
        // are enabled; Jump pauses it again.
        if (!walkingSound.IsNull() && !SceneSingletonRequireExisting<IngameController>.Instance.Paused && Singleton<GameController>.Instance.SFXEnable)
            walkingSound.setPaused(false);
    }

    protected virtual IEnumerator Attack()
    {
        if (IsCommonLogicOverridden())
            yield break;

        CurrentState = CharacterState.Attacking;
        PlayAnimation(attackAnimation, false);

        while (AnimationTarget.IsPlaying(attackAnimation))
            yield return null;
        // The state may have changed while the attack animation ran, so the check is repeated
        // before returning to Run.
        if (IsCommonLogicOverridden())
            yield break;
        // If a jump started during the attack, the character stays airborne instead of being
        // forced back to Running.
        if (CurrentState != CharacterState.Jumping)
            StartCoroutine(Run());
    }

    public virtual IEnumerator Jump()
    {
        if (IsCommonLogicOverridden())
            yield break;
        // From Running, Jump plays the first jump; a second call while still Jumping plays the
        // second. Bouncing is not Jumping, so a jump during a bounce counts as a first jump.
        var firstJump = CurrentState != CharacterState.Jumping;
        CurrentState = CharacterState.Jumping;


        if (!walkingSound.IsNull())
            walkingSound.setPaused(true);

        if (firstJump)
        {
            JumpedOnce();
        }
        else
        {
            JumpedTwice();
        }
    }

    protected virtual void JumpedOnce ()
    {
        var anim = GetFirstJumpAnimation();
        if (anim != null)
        {
            PlayAnimation(anim, false, 0.3f, 1f, 0, 0.8f);
        }
    }

    protected virtual void JumpedTwice ()
    {
        var anim = GetSecondJumpAnimation();
        if (anim != null)
        {
            PlayAnimation(anim, false, 0.3f);
        }

        foreach (var item in doubleJumpParticles)
        {
            // The second argument makes Simulate include child systems, so each system and its
            // children advance slightly before Play.
            item.Simulate(0.005f, true);
            item.Play(true);
        }
    }

    public virtual IEnumerator Land()
    {
        // Only the alive check applies here, so Land can still run while the entity is carried or
        // before movement has started.
        if (VitalityStatus != VitalityStatus.Alive)
            yield break;
        CurrentState = CharacterState.Landing;

        string anim = GetLandingAnimation();

        if (anim != null)
        {
            AnimationTarget.Stop();
            PlayAnimation(anim, false, 0.3f);

            while (AnimationTarget.IsPlaying(anim))
                yield return null;
        }

        // Run resumes only if nothing else, such as a new jump, changed the state during the
        // animation; Freeze also resumes running.
        if(CurrentState == CharacterState.Landing || CurrentState == CharacterState.Freeze)
            StartCoroutine(Run());
    }

    protected virtual IEnumerator PlayBounceSequence(string animationToPlay = null)
    {
        if (IsCommonLogicOverridden())
            yield break;
        // Only null falls back to firstJumpAnimation; an empty string is passed through unchanged.
        animationToPlay = animationToPlay ?? firstJumpAnimation;
        if (animationToPlay != null)
        {
            AnimationTarget.Stop();
            PlayAnimation(animationToPlay, false, 0.3f);
        }

        // The state becomes Jumping only after two fixed steps, so until then a Jump call still
        // counts as a first jump.
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        CurrentState = CharacterState.Jumping;
        yield return null;
    }

    public virtual void Bounce(Vector3 force)
    {
        if(CurrentState == CharacterState.Carried)
            return;
        // The vertical part of the existing force is dropped and the horizontal part is kept. For
        // example, (5,-3,0) plus a bounce of (0,20,0) gives (5,20,0).
        var currentForce = GetForce();
        currentForce.y = 0;
        SetForce(currentForce + force);
        CurrentState = CharacterState.Bouncing;
    }

    public override void SetForce(Vector3 force)
    {
        // Force is ignored unless the entity is alive, so Bounce on a dead entity changes only the
        // state.
        if (VitalityStatus != VitalityStatus.Alive)
            return;
        ((IRunningMover)mover).AdditionalForce = force;
    }

    public override Vector3 GetForce()
    {
        return ((IRunningMover) mover).AdditionalForce;
    }

    public virtual bool IsCommonLogicOverridden()
    {
        // Common logic is skipped before the mover starts, once the entity is not alive, or while
        // it is carried.
        return !mover.MovingStarted || VitalityStatus != VitalityStatus.Alive || CurrentState == CharacterState.Carried;
    }

    public override bool Moverable => base.Moverable && CurrentState != CharacterState.Carried;
}
