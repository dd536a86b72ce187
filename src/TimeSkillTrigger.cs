/*
 * Adds frame time while the trigger is calculating and fires each time the total reaches interval;
 * ResetCondition starts the count over.
 */
using UnityEngine;

/// <summary>
/// Fires every interval seconds of game time.
/// </summary>
public class TimeSkillTrigger : SkillTrigger
{
    public float interval = 10f;

    protected float timer;

    protected override void ResetCondition()
    {
        timer = 0f;
    }

    void Update()
    {
        if (!IsCalculating)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= interval)
        {
            timer = 0f;
            Fire();
        }
    }
}
