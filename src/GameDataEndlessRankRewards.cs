/*
 * Holds a reward table per EndlessRankType, each mapping an integer rank to a list of rewards. The
 * constructor fills it from the "endlessRankRewards" asset. LoadJsonArray discards all of that and
 * rebuilds from JSON. GetData returns the inner dictionary itself, not a copy.
 */
using Weldarix.JSON;
using System.Collections.Generic;

public class GameDataEndlessRankRewards {

	private Dictionary<EndlessRankType, RankRewards> Def;



	public GameDataEndlessRankRewards()
	{
		Def = new Dictionary<EndlessRankType, RankRewards>();
		GameEndlessRankRewards def = ConfigurationLoader.Load<GameEndlessRankRewards>("endlessRankRewards");
		foreach (GameEndlessRankRewards.RankReward reward in def.rewards)
		{
			EndlessRankType type = reward.结算周期;
			if (!Def.ContainsKey(type))
			{
				Def[type] = new RankRewards();
			}
			// Asset rows are keyed by 最大排名; rows with the same type and rank append to one list.
			Def[type].AddReward(reward.最大排名, new ResourceContent(reward.奖励类型, reward.奖励ID, reward.奖励数量));
		}
	}

	public void LoadJsonArray(JSONArray jsonArray)
	{
		// Because of the clear, any type missing from the JSON loses its rewards, and GetData then
		// returns null for it.
		Def.Clear();
		for (int i = 0; i < jsonArray.Length; i++)
		{
			JSONObject reward = jsonArray[i].Obj;
			EndlessRankType type = UtilityFunctions.StringToEnum(reward.GetString("type"), EndlessRankType.daily, true);
			if (!Def.ContainsKey(type))
			{
				Def[type] = new RankRewards();
			}
			// LoadRewardsJson clears first, so if two JSON entries share a type, only the second
			// entry's rewards remain.
			Def[type].LoadRewardsJson(reward.GetArray("timingRewards"));
		}
	}



	public Dictionary<int, List<ResourceContent>> GetData(EndlessRankType type)
	{
		// Returns the stored dictionary, so changes made by the caller alter this object's data;
		// returns null for an unknown type.
		return Def.ContainsKey(type) ? Def[type].rewards : null;
	}

	/// <summary>
	/// Maps 0, 1 and 2 to daily, weekly and monthly; any other index yields daily with false, so
	/// callers must check the result.
	/// </summary>
	public static bool GetEndlessRankType(int index, out EndlessRankType type)
	{
		switch (index)
		{
			case 0:
				type = EndlessRankType.daily;
				return true;
			case 1:
				type = EndlessRankType.weekly;
				return true;
			case 2:
				type = EndlessRankType.monthly;
				return true;
			default:
				type = EndlessRankType.daily;
				return false;
		}
	}

	public class RankRewards
	{
		public RankRewards()
		{
			rewards = new Dictionary<int, List<ResourceContent>>();
		}

		public Dictionary<int, List<ResourceContent>> rewards { get; private set; }

		public void AddReward(int rank, ResourceContent reward)
		{
			if (!rewards.ContainsKey(rank))
			{
				rewards[rank] = new List<ResourceContent>();
			}
			rewards[rank].Add(reward);
		}

		public void LoadRewardsJson(JSONArray jsonArray)
		{
			rewards.Clear();
			for (int i = 0; i < jsonArray.Length; i++)
			{
				JSONObject reward = jsonArray[i].Obj;
				// The JSON rank comes from the "min" key, while the asset uses 最大排名.
				int rank = (int)reward.GetNumber("min");
				// Assigns rather than appends, so a repeated rank keeps only its last entry,
				// unlike AddReward.
				rewards[rank] = Utility.LoadResourceContents(reward.GetArray("rankRewards"));
			}
		}
	}
}
