/*
 * Turns certain collected resources into timed debuffs lasting currentAttributes[2] seconds.
 * ReduceDamageCollectable adds currentAttributes[1] to the boss's damage rate, NoDoubleJumping
 * removes one player jump, and Silent pauses the player's skills. Each effect is undone when its
 * timer ends. The collection handler is registered in WakeUp and removed in OnDestroy. Collections
 * are ignored when count is not positive, when collected is true, when the player is not alive, or
 * when the player cannot be debuffed.
 */
using UnityEngine;
using System.Collections;

public class CanBeTriggeredDropToGroundPowerFlayerSpawner : CanBeTriggeredDropToGroundSpawner {

    protected bool collected;

    protected BoostablePlayerCharacter player;

    public override void WakeUp(GameObject attachedNode)
    {
        base.WakeUp(attachedNode);

        // Removing before adding keeps one handler when the spawner is woken again.
        SceneSingletonRequireExisting<IngameController>.Instance.ResourceCollectionListeners -= ResourceCollected;
        SceneSingletonRequireExisting<IngameController>.Instance.ResourceCollectionListeners += ResourceCollected;
        
    }

    protected void OnDestroy()
    {
        // The controller is looked up directly, and unsubscribing is skipped when none is found.
        IngameController controller = FindObjectOfType<IngameController>();
        if (controller != null)
        {
            controller.ResourceCollectionListeners -= ResourceCollected;
        }
    }

    protected void ResourceCollected(IngameCollectables resource, int count)
    {
        BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;

        if(count <= 0 || collected || player.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive)
        {
            return;
        }

        if(resource == IngameCollectables.ReduceDamageCollectable)
        {
            StartCoroutine(ReduceDamageSequence());
        } else if(resource == IngameCollectables.NoDoubleJumping)
        {
            StartCoroutine(NoDoubleJumpSequence());
        } else if(resource == IngameCollectables.Silent)
        {
            StartCoroutine(SilentSequence());
        }
    }

    IEnumerator NoDoubleJumpSequence()
    {
        if (!PlayerCanDeBuff())
        {
            yield break;
        }
        BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        // One jump is removed now and one restored later, so overlapping pickups stack: two at
        // once remove two jumps, and each restores its own.
        player.MaxJumps--;
        float timer = 0;
        while (timer < currentAttributes[2])
        {
            timer += Time.deltaTime;
            yield return null;
        }
        player.MaxJumps++;
        yield return null;
    }

    IEnumerator SilentSequence()
    {
        if (!PlayerCanDeBuff())
        {
            yield break;
        }
        BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        player.PauseSkills();
        float timer = 0;
        while (timer < currentAttributes[2])
        {
            timer += Time.deltaTime;
            yield return null;
        }
        player.ResumeSkills();
        yield return null;
    }

    protected IEnumerator ReduceDamageSequence()
    {
        if (!PlayerCanDeBuff())
        {
            yield break;
        }
        BossEntity boss = SceneSingletonRequireExisting<IngameController>.Instance.BossInstance;

        // The same amount is added here and subtracted when the timer ends, so overlapping
        // sequences add up and unwind one by one.
        boss.addDamageRate(currentAttributes[1]);

        float timer = 0;

        while(timer < currentAttributes[2])
        {
            timer += Time.deltaTime;

            yield return null;
        }

        boss.addDamageRate(-currentAttributes[1]);
    }

    public override void Activate()
    {
        base.Activate();
        player = SceneSingletonRequireExisting<IngameController>.Instance.Player;

        // Removing before adding keeps one CharacterDied handler across repeated Activate calls.
        player.OnDeathListeners -= CharacterDied;
        player.OnDeathListeners += CharacterDied;
    }

    protected bool PlayerCanDeBuff()
    {
        // The player is passed as both the entity checked and the argument.
        return SceneSingletonRequireExisting<IngameController>.Instance.Player.CanBeDeBuff(SceneSingletonRequireExisting<IngameController>.Instance.Player);
    }
}
