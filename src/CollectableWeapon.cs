/// <summary>
/// A weapon pickup for the boss fight: collecting it hits the boss for damagePer of its health,
/// unless a boss skill took the effect away.
/// </summary>
public class CollectableWeapon : CollectableResource
{
    public bool takeEffect = true;

    public override void Respawn()
    {
        base.Respawn();
        takeEffect = true;
    }

    protected override void Collected(PlayerCharacter player)
    {
        base.Collected(player);
        BossEntity boss = SceneSingletonRequireExisting<IngameController>.Instance.BossInstance;
        if (!takeEffect || boss == null || boss.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive)
        {
            return;
        }
        int damage = UnityEngine.Mathf.Max(1, UnityEngine.Mathf.RoundToInt(boss.MaxHealth * damagePer));
        if (!boss.TakeDamage(damage, player, BattleEntity.DamageSourceType.EnemyPower))
        {
            boss.BossHitFly();
        }
    }
}
