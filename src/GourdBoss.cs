/*
 * A temporary boss that plays its respawn animation on WakeUp. It then loops the suck animation
 * while boosting the player's speed for activeDuration seconds, and finally removes the boost and
 * starts dying. The boost is the player's current move speed times speedAddition, applied as a
 * temporary modifier along with a looping sound and the leave particle. ResumeRunSpeed undoes the
 * exact stored amount. Its isActive guard means that ending the sequence and despawning together
 * subtract only once.
 */
using System.Collections;
using UnityEngine;

public class GourdBoss : BattleEntity
{
    protected float activeDuration;
    protected float speedAddition;
    protected float addedSpeed;
    public string respawnAnimation;
    public string suckAnimation;
    public ParticleSystem leaveParticle;
    bool isActive = false;

    [FMODUnity.EventRef]
    public string gourdAudio;

    public override void WakeUp()
    {
        base.WakeUp();
        // Clearing the flag here means a despawn before the boost starts removes nothing.
        isActive = false;
        base.StartCoroutine(this.PlayRespawnAnimationSequence());
    }

    protected IEnumerator PlayRespawnAnimationSequence()
    {
        this.PlayAnimation(this.respawnAnimation, false, 0.3f);
        while (this.AnimationTarget.IsPlaying(this.respawnAnimation))
        {
            yield return null;
        }
        base.StartCoroutine(this.SuckSequence());
    }

    protected IEnumerator SuckSequence()
    {
        this.PlayAnimation(this.suckAnimation, true, 0.3f);
        this.AddRunSpeed();
        float timer = 0f;
        // The timer adds up real frame time. With a duration of zero, as left when SetAttributes
        // was not called, the loop is skipped.
        while (timer < this.activeDuration)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        this.ResumeRunSpeed();
        this.StartDyingSequence(BattleEntity.DamageSourceType.Unknown, null);
    }

    protected void AddRunSpeed()
    {
        isActive = true;
        SoundManager<GameSoundManager>.instance.PlayLoopSounds(gourdAudio);
        leaveParticle.gameObject.SetActive(true);
        leaveParticle.Play();
        // For example, a speed of 8 and a speedAddition of 0.5 give an addedSpeed of 4. It is
        // stored so that removal subtracts the same 4 even if the speed has changed since.
        this.addedSpeed = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.CurrentActualMoveSpeedInSeconds * this.speedAddition;
        SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.AddTemporarySpeedModifier(this.addedSpeed);
        SceneSingletonRequireExisting<IngameController>.Instance.Player.ConfirmAddSpeed();
    }

    protected void ResumeRunSpeed()
    {
        // This guard makes repeated calls harmless once the boost is gone.
        if (!isActive) return;

        isActive = false;
        SoundManager<GameSoundManager>.instance.StopSound(gourdAudio);
        leaveParticle.gameObject.SetActive(false);
        SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.AddTemporarySpeedModifier(-this.addedSpeed);
        SceneSingletonRequireExisting<IngameController>.Instance.Player.ResumeSpeed();
    }

    public void SetAttributes(float duration, float addedSpeed)
    {
        this.activeDuration = duration;
        // The second argument is stored as a multiplier, which AddRunSpeed applies to the player's
        // current speed.
        this.speedAddition = addedSpeed;
    }

    public override void Despawned()
    {
        this.ResumeRunSpeed();
        base.Despawned();
    }

    protected IEnumerator FollowBossSequence()
    {
        // Shifts the boss left each frame by the player's current run speed, for as long as it
        // stays spawned.
        while (this.IsSpawned)
        {
            base.transform.position += new Vector3(-SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.CurrentRunSpeedInSeconds * Time.deltaTime, 0f, 0f);
            yield return null;
        }
    }
}
