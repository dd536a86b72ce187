/*
 * Abstract shield that charges from building kills. Each building killed by default enemy damage
 * while the player is alive raises currentKills and grows the follower's scale toward maxScale.
 * When kills reach currentAttributes[1], the shield is enabled and flickers for
 * currentAttributes[0] seconds; then the count resets and the scale shrinks back. Subclasses
 * decide what enabling the shield does.
 */
using UnityEngine;
using System.Collections;

public abstract class ShieldBooster : FollowPlayerBooster 
{
    public FlickerGameObjects flicker;

    [Header("ShieldBooster")]
    public float minScale = 0.5f, maxScale = 10f;
    public float rotateAroundSpeed = 1f;
    public float rotateRadius = 2f;
    public float rotateDepth = 0.5f;
    public int destructionToActivate = 5;
    public float projectileSpeed = 10f;
    public float projectileAliveTime = 2f;
    public float activatedScale = 1f;
    public GameObject flickerTarget;

    protected bool shieldActive;
    protected int currentKills;

    public override void Activate()
    {
        base.Activate();
        SceneSingletonRequireExisting<IngameController>.Instance.ActiveBattleEntityDiedListeners -= ActiveBattleEntityKilled;
        SceneSingletonRequireExisting<IngameController>.Instance.ActiveBattleEntityDiedListeners += ActiveBattleEntityKilled;

        shieldActive = false;
        currentKills = 0;
        UpdateScale();
        // UpdateScale runs before the threshold is taken from the attribute. With zero kills it
        // yields minScale for any positive threshold.
        destructionToActivate = (int)currentAttributes[1];
    }

    protected void ActiveBattleEntityKilled(ActiveBattleEntity enemy, BattleEntity.DamageSourceType reason, BattleEntity from)
    {
        // Kills are ignored while the shield is active, when caused by other damage sources, while
        // the player is dead, or when the victim is not a building.
        if (shieldActive || reason != BattleEntity.DamageSourceType.EnemyDefault || player.VitalityStatus != ActiveBattleEntity.VitalityState.Alive || enemy.entityType != ActiveBattleEntity.EntityType.Building) { return; }

        currentKills++;
        UpdateState();
    }

    protected void UpdateState()
    {
        if (shieldActive) { return; }

        if (currentKills >= destructionToActivate)
        {
            UpdateScale();
            StartCoroutine(ShieldSequence());
        }
        else
        {
            UpdateScale();
        }
    }

    protected void UpdateScale()
    {
        // Linear blend by kill progress. For example, 2 of 5 kills gives intensity 0.4, so the
        // scale is 0.6 × 0.5 + 10 × 0.4 = 4.3.
        float intensity = (float)currentKills / destructionToActivate;
        float scale = ((1 - intensity) * minScale) + (maxScale * intensity);
            
        follower.transform.localScale = new Vector3(scale, scale, scale);
    }

    protected IEnumerator ShieldSequence()
    {
        flicker.StartFlicker(currentAttributes[0], flickerTarget);
        EnableShield(true);
        shieldActive = true;

        float time =  currentAttributes[0];
        // The shield ends early if the player stops being alive.
        while (time > 0 && player.VitalityStatus == ActiveBattleEntity.VitalityState.Alive)
        {
			time -= Time.deltaTime;
           
            yield return null;
		}
        EnableShield(false);
        // Resetting kills and then calling UpdateState returns the scale to minScale.
        currentKills = 0;
        shieldActive = false;
        UpdateState();
    }

    protected abstract void EnableShield(bool enable);
}
