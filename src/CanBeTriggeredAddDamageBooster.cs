/*
 * Each qualifying pickup starts its own coroutine, so pickups during an active boost stack their
 * rates and each one expires on its own timer. Nothing happens when no boss is registered.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Triggered by collected resources: an AddDamageCollectable makes the boss take currentAttributes[1]
/// more damage for currentAttributes[2] seconds.
/// </summary>
public class CanBeTriggeredAddDamageBooster : CanBeTriggeredBooster
{
    public override void StartSkill(params object[] items)
    {
        base.StartSkill(items);
        // The item is type-checked before the cast, so any other argument is ignored instead of
        // throwing.
        if (items.Length > 0 && items[0] is IngameCollectables && (IngameCollectables)items[0] == IngameCollectables.AddDamageCollectable)
        {
            StartCoroutine(AddDamageSequence());
        }
    }

    protected IEnumerator AddDamageSequence()
    {
        BossEntity boss = SceneSingletonRequireExisting<IngameController>.Instance.BossInstance;
        if (boss == null)
        {
            yield break;
        }
        boss.addDamageRate(currentAttributes[1]);
        float timer = 0f;
        // The timer adds up frame times. An attribute of 5 means roughly five seconds of frames
        // before the rate is taken back.
        while (timer < currentAttributes[2])
        {
            timer += Time.deltaTime;
            yield return null;
        }
        boss.addDamageRate(-currentAttributes[1]);
    }
}
