/*
 * Editor asset "rankRewards": one table pairing a 最大排名 integer with one reward given by type, ID
 * and amount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "rankRewards", menuName = "Weldarix2/RankRewards", order = 12)]
public class GameRankRewards : ScriptableObject
{
	[ObtaRa.Table(typeof(RankReward))]
	public RankTable 排名奖励;

	[System.Serializable]
	public class RankTable : ObtaRa.DataTable<RankReward> { }

	[System.Serializable]
	public class RankReward
	{
		public int 最大排名;
		public ResourceType 奖励类型;
		public string 奖励ID;
		public int 奖励数量;
	}
}
