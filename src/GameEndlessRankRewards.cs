/*
 * Editor asset "endlessRankRewards": one table of rows, each tying an EndlessRankType and a rank
 * to one reward. The GameDataEndlessRankRewards constructor groups these rows.
 */
using Weldarix.JSON;
using UnityEngine;

[CreateAssetMenu(fileName = "endlessRankRewards", menuName = "Weldarix2/EndlessRankRewards", order = 17)]
public class GameEndlessRankRewards : ScriptableObject
{
	[ObtaRa.Table(typeof(RankReward))]
	public RankRewardTable rewards;

	[System.Serializable]
	public class RankRewardTable : ObtaRa.DataTable<RankReward> { }

	
	[System.Serializable]
	public class RankReward
	{
		public EndlessRankType 结算周期;
		public int 最大排名;
		public ResourceType 奖励类型;
		public string 奖励ID;
		public int 奖励数量;
	}
}
