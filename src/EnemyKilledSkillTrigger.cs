using UnityEngine;

/// <summary>
/// Fires for every enemy-side entity destroyed in the level (not for those that left the screen),
/// with the entity, the reason and the killer as items.
/// </summary>
public class EnemyKilledSkillTrigger : SkillTrigger
{
    void Start()
    {
        IngameController ingame = SceneSingletonRequireExisting<IngameController>.Instance;
        ingame.ActiveBattleEntityDiedListeners -= EntityDied;
        ingame.ActiveBattleEntityDiedListeners += EntityDied;
    }

    protected void EntityDied(ActiveBattleEntity enemy, BattleEntity.DamageSourceType reason, BattleEntity from)
    {
        if (reason != BattleEntity.DamageSourceType.OutOfScreen && enemy.OnSameSide(BattleEntity.Side.Enemy))
        {
            Fire(enemy, reason, from);
        }
    }
}
