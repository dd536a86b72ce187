/*
 * Boss skill booster that, while active, accumulates unpaused frame time and calls StartBossSkill
 * each time the total reaches currentAttributes[0] seconds, then restarts the count. The loop ends
 * once isActive is false.
 */
using UnityEngine;
using System.Collections;

public abstract class TimeBasedBossBooster : BossSkillBooster 
{
    protected float skillTimer;

    public override void Activate()
    {
        base.Activate();
        skillTimer = 0f;
        StartCoroutine(UpdateLoop());
    }

    protected virtual IEnumerator UpdateLoop()
    {
        while (isActive)
        {
            if (!isPaused)
            {
                skillTimer += Time.deltaTime;
                if (skillTimer >= currentAttributes[0])
                {
                    StartBossSkill();
                    // Resetting to zero discards the overshoot, so each interval lasts at least
                    // the attribute's length.
                    skillTimer = 0f;
                }
            }
            yield return null;
        }
    }
}
