using UnityEngine;

/// <summary>
/// Fires when its character, the hero or the boss, loses health, with the character as the first
/// item.
/// </summary>
public class GetHitTrigger : SkillTrigger
{
    public enum Character
    {
        Player,
        Boss
    }

    public Character character;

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
        if (health < lastHealth)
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
