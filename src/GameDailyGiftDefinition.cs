using UnityEngine;

/// <summary>
/// The daily gift table ("dailyGifts"): the rewards of the gifts unlocked by watching an ad, one
/// row a reward, the rows of one gift sharing its ID.
/// </summary>
public class GameDailyGiftDefinition : ScriptableObject
{
	[ObtaRa.Table(typeof(dailyGiftData))]
	public dailyGiftTable 每日奖励_广告;

	[System.Serializable]
	public class dailyGiftData
	{
		public string ID;
		public ResourceType 奖励类型;
		public string 奖励ID;
		public float 奖励数量;
	}
	[System.Serializable]
	public class dailyGiftTable : ObtaRa.DataTable<dailyGiftData> { }
}
