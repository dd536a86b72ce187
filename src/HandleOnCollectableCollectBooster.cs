/*
 * Extends the reduce-damage booster so that three collectable kinds each start a timed effect:
 * reduced boss damage, single jumps only, or paused player skills. All three share the collected
 * flag, so once any effect has started, further collections are ignored while the flag stays set.
 * Each effect lasts currentAttributes[2] seconds of frame time.
 */
using UnityEngine;
using System.Collections;

public class HandleOnCollectableCollectBooster : ReduceDamageOnCollectableCollectBooster
{
    protected override void ResourceCollected(IngameCollectables resource, int count)
    {
        BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        if (count <= 0 || collected || player.VitalityStatus != ActiveBattleEntity.VitalityState.Alive) { return; }

        if (resource == IngameCollectables.ReduceDamageCollectable)
        {
            StartCoroutine(ReduceDamageSequence());
        }
        else if (resource == IngameCollectables.NoDoubleJumping)
        {
            StartCoroutine(NoDoubleJumpSequence());
        }
        else if (resource == IngameCollectables.Silent)
        {
            StartCoroutine(SilentSequence());
        }
    }

    IEnumerator NoDoubleJumpSequence()
    {
        collected = true;
        

        BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        player.MaxJumps = 1;

        float timer = 0f;
        while (timer < currentAttributes[2])
        {
            timer += Time.deltaTime;
            yield return null;
        }
        // Restores exactly two jumps after the duration, whatever value MaxJumps held before.
        player.MaxJumps = 2;
        yield return null;
    }

    IEnumerator SilentSequence()
    {
        collected = true;


        BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        // Skills stay paused for the duration and are resumed when the frame-time timer runs out.
        player.PauseSkills(null);

        float timer = 0f;
        while (timer < currentAttributes[2])
        {
            timer += Time.deltaTime;
            yield return null;
        }
        player.ResumeSkills();
        yield return null;
    }
}
