/*
 * Shows a shield that absorbs hits for the player or the boss. WakeUp picks characterEntity by
 * character and, for the player, hooks death so the shield breaks. When the base class adds its
 * damage sequence, ShowShield takes health from currentAttributes[1] and lifetime from
 * currentAttributes[2], starts following the character and pauses the trigger's condition check.
 * The player's shield breaks after enough hits. The boss's shield counts down its time, stepping
 * through shieldStateAnimations, and breaks when time runs out. ShieldBreak removes the sequence,
 * resumes the trigger and plays the break animation before hiding.
 */
using UnityEngine;
using System.Collections;

public class CanBeTriggeredDestroyedableShield : CanBeTriggeredAddBeforeTakeDamageSequenceBooster
{
    [Header("DestroyedableShield")]
    public GameObject shield;

    public Vector3 shieldOffset;

    protected int health;

    protected float time;

    public string animationAppear;

    public string[] shieldStateAnimations;

    [FMODUnity.EventRef]
    public string shieldTakeDamageAudio;

    protected bool shieldActived = false;

    protected int animatonCount;

    protected int currentAnimationIndex;

    public string animationBreak;

    public SkeletonAnimation animationTarget;

    public override void WakeUp(GameObject attachedNode)
    {
        base.WakeUp(attachedNode);

        animatonCount = shieldStateAnimations.Length;
        shieldActived = false;

        switch (character)
        {
            case GetHitTrigger.Character.Player:
                characterEntity = SceneSingletonRequireExisting<IngameController>.Instance.Player;
                // Removing before adding leaves a single PlayerDead handler if WakeUp runs again.
                SceneSingletonRequireExisting<IngameController>.Instance.Player.OnCharacterDeathListeners -= PlayerDead;
                SceneSingletonRequireExisting<IngameController>.Instance.Player.OnCharacterDeathListeners += PlayerDead;
                break;
            case GetHitTrigger.Character.Boss:
                characterEntity = SceneSingletonRequireExisting<IngameController>.Instance.BossInstance;
                break;
        }
    }

    protected override void AddSequence()
    {
        base.AddSequence();
        ShowShield();
    }

    protected void ShowShield()
    {
        // Guards against a second AddSequence resetting health and starting duplicate coroutines.
        if (shieldActived)
            return;

        shieldActived = true;

        shield.SetActive(true);

        // Any non-null appear name plays that animation first, then loops the first state
        // animation. A null name loops the first state right away.
        if (animationAppear != null)
        {
            StartCoroutine(showAnimation());
        }
        else
        {
            UtilityFunctions.PlayAnimation(animationTarget, shieldStateAnimations[0], true);
        }

        // The cast truncates, so an attribute of 3.7 gives a health of 3 hits.
        health = (int)currentAttributes[1];
        time = currentAttributes[2];
        currentAnimationIndex = 0;
        StartCoroutine(ShieldSequence());

        if (character == GetHitTrigger.Character.Boss)
        {
            StartCoroutine(WaitTimeBreak());
        }

        // Condition checks stay paused while the shield is up and are resumed in ShieldBreak.
        trigger.PauseCaculateTriggerCondition();
    }

    protected override void EntityTakeDamage(BattleEntity ent, ref int damage, BattleEntity fromEntity, BattleEntity.DamageSourceType dtype)
    {
        // Non-positive damage and Gap or OutOfScreen damage pass through unchanged, so those still
        // reach the character.
        if(damage <= 0||dtype==BattleEntity.DamageSourceType.Gap|| dtype == BattleEntity.DamageSourceType.OutOfScreen)
        {
            return;
        }

        // Every other hit is zeroed through the ref parameter for both characters, but only the
        // player's branch below counts hits.
        damage = 0;

        SoundManager<GameSoundManager>.instance.PlaySoundOnce(shieldTakeDamageAudio);

        switch (character)
        {
            case GetHitTrigger.Character.Player:
                #region ShieldHealth
                health--;

                if (health <= 0)
                {
                    ShieldBreak();
                }
                #endregion
                break;
        }


    }

    protected void ShieldBreak()
    {
        if (!shieldActived)
            return;

        shieldActived = false;
        // Zeroing time ends WaitTimeBreak on its next check when the break came from hits or
        // death.
        time = 0;
        StartCoroutine(breakAnimation());
        RemoveSequence();
        trigger.ResumeCaculateTriggerCondition();

    }

    IEnumerator breakAnimation()
    {
        UtilityFunctions.PlayAnimation(animationTarget, animationBreak);
        while (animationTarget.IsPlaying(animationBreak))
        {
            yield return new WaitForEndOfFrame();
        }

        shield.SetActive(false);

        yield return null;

    }

    IEnumerator showAnimation()
    {
        UtilityFunctions.PlayAnimation(animationTarget, animationAppear);
        while (animationTarget.IsPlaying(animationAppear))
        {
            yield return new WaitForEndOfFrame();
        }

        UtilityFunctions.PlayAnimation(animationTarget, shieldStateAnimations[0], true);
        yield return null;

    }

    protected IEnumerator ShieldSequence()
    {
        // The shield tracks the character each frame for as long as the base class reports the
        // sequence added.
        while (sequenceAdded)
        {
            shield.transform.position = characterEntity.transform.position + shieldOffset;

            yield return null;
        }
    }

    protected IEnumerator WaitTimeBreak()
    {
        while (time>0)
        {
            time -= Time.deltaTime;

            // The index climbs as time runs out. With 3 animations and a duration of 9: at time 8,
            // 8/9*3 truncates to 2, giving 0; at time 5 the result is 1; at time 2 it is 2.
            int aniPlayIndex = animatonCount - (int)((time/currentAttributes[2])*animatonCount)-1;

            if (aniPlayIndex != currentAnimationIndex)
            {
                currentAnimationIndex = aniPlayIndex;
                UtilityFunctions.PlayAnimation(animationTarget, shieldStateAnimations[currentAnimationIndex], true);
            }


            // Breaking here covers the last frame, where time crossed zero after the state update.
            if (time <= 0)
            {
                ShieldBreak();
                yield break;
            }
            yield return null;
        }
    }

    protected void PlayerDead(BattleEntity entity, BattleEntity.DamageSourceType reason, BattleEntity from)
    {
        ShieldBreak();
    }
}
