/*
 * Editor asset "matches" with two tables: per-type match definitions and per-type rank rewards,
 * one reward per row. GameDataMatches groups the reward rows by type and 排名.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "matches", menuName = "Weldarix2/matches", order = 16)]
public class GameMatchDefination : ScriptableObject
{
	[ObtaRa.Table(typeof(GameMatchDef))]
	public GameMatchTable 比赛定义;
	[ObtaRa.Table(typeof(GameMatchRankReward))]
	public GameMatchRankRewardTable 排名奖励;

	[System.Serializable]
	public class GameMatchDef
	{
		public MatchType 类型;
		public Wallet.Currency 门票类型;
		public int 门票价格;
		public int 奖杯数量;
	}
	[System.Serializable]
	public class GameMatchTable : ObtaRa.DataTable<GameMatchDef> { }


	[System.Serializable]
	public class GameMatchRankReward
	{
		/// <summary>
		/// Reward rows whose type has no 比赛定义 row are discarded by GameDataMatches.
		/// </summary>
		public MatchType 类型;
		public int 排名;
		public ResourceType 奖励类型;
		public string 奖励ID;
		public int 奖励数量;
	}
	[System.Serializable]
	public class GameMatchRankRewardTable : ObtaRa.DataTable<GameMatchRankReward> { }

}
