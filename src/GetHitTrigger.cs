using UnityEngine;

/// <summary>
/// Fires when its character, the hero or the boss, loses health, with the character as the first
/// item; with onDeath, only for the hit that starts his dying.
/// </summary>
public class GetHitTrigger : SkillTrigger
{
    public enum Character
    {
        Player,
        Boss
    }

    public Character character;
    public bool onDeath;

    protected BattleEntity target;
    protected int lastHealth;

    protected override void ResetCondition()
    {
        target = GetCharacter();
        lastHealth = target != null ? target.Health : 0;
    }

    void Update()
    {
        BattleEntity current = GetCharacter();
        if (current != target)
        {
            ResetCondition();
            return;
        }
        if (target == null)
        {
            return;
        }
        int health = target.Health;
        if (health < lastHealth && (!onDeath || target.VitalityStatus == BattleEntity.EntityVitalityStatus.Zombie))
        {
            Fire(target);
        }
        lastHealth = health;
    }

    protected BattleEntity GetCharacter()
    {
        IngameController ingame = SceneSingletonRequireExisting<IngameController>.Instance;
        return character == Character.Player ? (BattleEntity)ingame.Player : ingame.BossInstance;
    }
}
