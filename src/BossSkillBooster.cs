/// <summary>
/// A booster of the boss; the subclass decides when its skill comes and what it does.
/// </summary>
public abstract class BossSkillBooster : Booster
{
    protected abstract void StartBossSkill();
}
