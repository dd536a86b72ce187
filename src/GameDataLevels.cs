using System.Collections.Generic;

/// <summary>
/// The PvE map ("levels"): how many levels each region has, the star chest rewards and the bosses.
/// </summary>
public class GameDataLevels
{
	private readonly List<LevelRegionData> regions = new List<LevelRegionData>();
	private readonly Dictionary<string, List<StarReward>> starRewards = new Dictionary<string, List<StarReward>>();
	private readonly List<LevelBossData> bosses = new List<LevelBossData>();

	public GameDataLevels()
	{
		GameLevelDefinition def = ConfigurationLoader.Load<GameLevelDefinition>("levels");
		foreach (LevelRegionData region in def.regions)
		{
			regions.Add(region);
		}
		foreach (StarReward reward in def.stars)
		{
			if (!starRewards.ContainsKey(reward.key))
			{
				starRewards[reward.key] = new List<StarReward>();
			}
			starRewards[reward.key].Add(reward);
		}
		foreach (LevelBossData boss in def.bosses)
		{
			bosses.Add(boss);
		}
	}

	/// <summary>
	/// The boss of a level, whose row carries the key "difficulty_region_sub", all zero-based (e.g.
	/// "0_1_2" for 2-3). Null for a level without a boss.
	/// </summary>
	public LevelBossData GetLevelBoss(int difficulty, int region, int sub)
	{
		return bosses.Find(b => b.LevelId == difficulty + "_" + region + "_" + sub);
	}

	/// <summary>
	/// The first row of a boss, for a fight outside its level (a PvP defence). Null when there is none.
	/// </summary>
	public LevelBossData GetBoss(string bossId)
	{
		return bosses.Find(b => b.BossId == bossId);
	}

	/// <summary>
	/// 0 for a region the map does not have.
	/// </summary>
	public int GetRegionLevelCount(int region)
	{
		return region >= 0 && region < regions.Count ? regions[region].关卡数 : 0;
	}

	/// <summary>
	/// The chest for collecting that many stars in a region at a difficulty, all zero-based; its
	/// rows carry the key "difficulty_region_stars", e.g. "0_1_20". Null when there is none.
	/// </summary>
	public List<StarReward> GetStarReward(int difficulty, int region, int stars)
	{
		List<StarReward> rewards;
		return starRewards.TryGetValue(difficulty + "_" + region + "_" + stars, out rewards) ? rewards : null;
	}
}
