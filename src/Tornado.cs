/*
 * Stores its storm duration and damage from booster attributes. StartStormSequence runs at most
 * one storm at a time, and only while the tornado is alive, then returns to the idle animation.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A tornado companion: when its spawner's skill fires it storms for its primary attribute in
/// seconds, hitting the enemies and enemy weapons around it every hitInterval.
/// </summary>
public class Tornado : OwnSideBattleEntity, IBoosterAttributeReceiver
{
    [Header("Tornado")]
    public float stormRadius = 6f;
    public float hitInterval = 0.25f;
    public string idleAnimation;
    public string stormAnimation;

    protected float stormDuration;
    protected bool storming;

    /// <summary>
    /// Only the first attribute (seconds) and the fourth (damage, truncated, so 3.9 gives 3) are
    /// used.
    /// </summary>
    public void SetAttributes(float primary, float secondary, float tertiary, float quaternary)
    {
        stormDuration = primary;
        damage = (int)quaternary;
    }

    public override void StartRunning()
    {
        base.StartRunning();
        storming = false;
        PlayAnimation(idleAnimation, true);
    }

    public void StartStormSequence()
    {
        if (storming || VitalityStatus != EntityVitalityStatus.Alive)
        {
            return;
        }
        StartCoroutine(StormSequence());
    }

    protected IEnumerator StormSequence()
    {
        storming = true;
        Singleton<EventController>.Instance.EventOccurred(GameEvent.CardEffect, GameEventString.TornadoAttack);
        PlayAnimation(stormAnimation, true);
        float nextHit = 0f;
        // Time advances by Time.deltaTime on every frame; paused only skips hits. With a 1 s storm
        // and 0.25 s interval, hits land on the first frames at or after 0, 0.25, 0.5 and 0.75 s
        // from each previous hit.
        for (float t = 0f; t < stormDuration; t += Time.deltaTime)
        {
            if (!paused && t >= nextHit)
            {
                UtilityFunctions.DestroyEnemiesAroundArea(this, transform.position, stormRadius);
                nextHit = t + hitInterval;
            }
            yield return null;
        }
        PlayAnimation(idleAnimation, true);
        storming = false;
    }
}
