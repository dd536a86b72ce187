/// <summary>
/// Gives the boss a limited number of revives. Revive is registered with the boss under
/// reviveIndex. Each call uses up one of the currentAttributes[0] revives and returns the share
/// currentAttributes[1]. The callback unregisters itself when the last revive is used, and returns
/// -1 when none are left.
/// </summary>
public class CanBeTriggeredReviveBoss : CanBeTriggeredBooster
{
	protected float reviveHpPer;

	protected int reviveeNum;

	public int reviveIndex = 999;

	private BossEntity boss;

	public override void WakeUp(UnityEngine.GameObject attachedNode)
	{
		base.WakeUp(attachedNode);
		reviveeNum = (int)currentAttributes[0];
		reviveHpPer = currentAttributes[1];
		boss = SceneSingletonRequireExisting<IngameController>.Instance.BossInstance;
	}

	public override void StartSkill(params object[] items)
	{
		base.StartSkill(items);
		boss.bossRevives.Add(reviveIndex, Revive);
	}

	public float Revive()
	{
		if (reviveeNum <= 0)
		{
			boss.bossRevives.Remove(reviveIndex);
			return -1f;
		}
		if (reviveeNum > 0)
		{
			reviveeNum--;
			if (reviveeNum == 0)
			{
				boss.bossRevives.Remove(reviveIndex);
			}
			return reviveHpPer;
		}
		return -1f;
	}
}
