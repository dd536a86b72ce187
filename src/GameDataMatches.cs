/*
 * Maps each MatchType to a MatchDatas holding ticket currency and price, the championship reward
 * and rewards by rank. The constructor runs two passes: definitions first, then rank rewards
 * attached to those definitions. LoadNewSettings rebuilds everything from JSON into a fresh
 * dictionary and keeps only entries that parse completely. The getters return live collections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Weldarix.JSON;

public class GameDataMatches
{
	private Dictionary<MatchType, MatchDatas> dict;

	public GameDataMatches()
	{
		dict = new Dictionary<MatchType, MatchDatas>();
		GameMatchDefination def = ConfigurationLoader.Load<GameMatchDefination>("matches");
		foreach(GameMatchDefination.GameMatchDef mdef in def.比赛定义)
		{
			// A repeated type replaces the earlier definition.
			dict[mdef.类型] = new MatchDatas(mdef);
		}
		foreach (GameMatchDefination.GameMatchRankReward reward in def.排名奖励)
		{
			if(!dict.ContainsKey(reward.类型))
			{
				// Reward rows for a type with no definition are dropped, which is why this loop
				// must run after the definitions loop.
				continue;
			}
			dict[reward.类型].LoadRankRewards(reward);
		}
	}

	internal void LoadNewSettings(JSONArray jsonArray)
	{
		// Assigns a new dictionary instead of clearing the old one; anyone still holding the
		// result of an earlier GetAllData keeps the old contents.
		dict = new Dictionary<MatchType, MatchDatas>();
		for (int i = 0; i < jsonArray.Length; i++)
		{
			JSONObject data = jsonArray[i].Obj;
			if (!data.ContainsKey("type"))
			{
				continue;
			}
			MatchType type = UtilityFunctions.StringToEnum(data.GetString("type"), MatchType.COIN, true);
			MatchDatas matchDatas;
			// On a failed parse the type is simply absent. Since the dictionary was replaced, its
			// asset data is gone as well.
			if (MatchDatas.JsonTryParse(type, data, out matchDatas))
			{
				dict[type] = matchDatas;
			}
		}
	}

	public Dictionary<MatchType, MatchDatas> GetAllData()
	{
		return dict;
	}

	public IEnumerable<MatchType> GetAllMatches()
	{
		return dict.Keys;
	}

	public IEnumerable<MatchDatas> GetAllMatchDef()
	{
		return dict.Values;
	}

	public MatchDatas GetMatchData(MatchType type)
	{
		// Null for a type with no entry.
		return dict.ContainsKey(type) ? dict[type] : null;
	}

	public class MatchDatas
	{
		public MatchType type;
		public Wallet.Currency ticketType;
		public int ticketPrice;
		public int championshipReward;
		public Dictionary<int, List<ResourceContent>> rankRewards;

		public MatchDatas()
		{
			rankRewards = new Dictionary<int, List<ResourceContent>>();
		}

		public MatchDatas(GameMatchDefination.GameMatchDef matchDef)
		{
			type = matchDef.类型;
			ticketType = matchDef.门票类型;
			ticketPrice = matchDef.门票价格;
			championshipReward = matchDef.奖杯数量;
			rankRewards = new Dictionary<int, List<ResourceContent>>();
		}

		public void LoadRankRewards(GameMatchDefination.GameMatchRankReward reward)
		{
			int rank = reward.排名;
			if (!rankRewards.ContainsKey(rank))
			{
				rankRewards[rank] = new List<ResourceContent>();
			}
			rankRewards[rank].Add(new ResourceContent(reward.奖励类型, reward.奖励ID, reward.奖励数量));
		}

		/// <summary>
		/// Requires "ticket" (with "currency" and "price"), "championshipReward" and "rankRewards";
		/// every rank entry also needs "rank" and "contents". The out value is always assigned,
		/// even on false, so callers should store it only when true.
		/// </summary>
		public static bool JsonTryParse(MatchType _type, JSONObject jsonData, out MatchDatas data)
		{
			data = new MatchDatas();
			data.type = _type;

			if (!jsonData.ContainsKey("ticket") || !jsonData.ContainsKey("championshipReward") || !jsonData.ContainsKey("rankRewards"))
			{
				return false;
			}
			JSONObject ticket = jsonData.GetObject("ticket");
			if (!ticket.ContainsKey("currency") || !ticket.ContainsKey("price"))
			{
				return false;
			}
			data.ticketType = UtilityFunctions.StringToEnum(ticket.GetString("currency"), Wallet.Currency.Coin, true);
			data.ticketPrice = (int)ticket.GetNumber("price");
			data.championshipReward = (int)jsonData.GetNumber("championshipReward");
			JSONArray rankRewards = jsonData.GetArray("rankRewards");
			for (int i = 0; i < rankRewards.Length; i++)
			{
				JSONObject rankData = rankRewards[i].Obj;
				if (!rankData.ContainsKey("rank") || !rankData.ContainsKey("contents"))
				{
					// One incomplete rank entry rejects the whole match.
					return false;
				}
				int rank = (int)rankData.GetNumber("rank");
				List<ResourceContent> contents = Utility.LoadResourceContents(rankData.GetArray("contents"));
				// A repeated rank overwrites the earlier one.
				data.rankRewards[rank] = contents;
			}

			return true;
		}
	}
}
