/*
 * Builds a map from gift ID to reward list, first from the "dailyGifts" asset and then,
 * optionally, from a JSON override. GetADsRewards hands out copies of the lists.
 */
using UnityEngine;
using Weldarix.JSON;
using System.Collections.Generic;

public class GameDailyGifts
{
	private Dictionary<string, List<ResourceContent>> adsDict 
		= new Dictionary<string, List<ResourceContent>>();

	public GameDailyGifts()
	{
		GameDailyGiftDefinition def = ConfigurationLoader.Load<GameDailyGiftDefinition>("dailyGifts");
		foreach (GameDailyGiftDefinition.dailyGiftData data in def.每日奖励_广告)
		{
			// Rows sharing an ID collect into one list; two asset rows with ID "a" give "a" two
			// rewards.
			if (!adsDict.ContainsKey(data.ID))
			{
				adsDict[data.ID] = new List<ResourceContent>();
			}
			ResourceContent content = new ResourceContent(data.奖励类型, data.奖励ID, data.奖励数量);
			adsDict[data.ID].Add(content);
		}

	}

	public void LoadNewSettings(JSONObject jsonObj)
	{
		// Without an "ads" key the map is left exactly as it was.
		if(jsonObj.ContainsKey("ads"))
		{
			JSONArray adsArray = jsonObj.GetArray("ads");
			for (int i = 0; i < adsArray.Length; i++)
			{
				JSONObject giftData = adsArray[i].Obj;
				string id = giftData.GetString("id");
				JSONArray rewardContents = giftData.GetArray("rewards");
				List<ResourceContent> giftContents = Utility.LoadResourceContents(rewardContents);
				// Replaces the whole list for that ID; IDs not named in the JSON keep their asset
				// rewards.
				adsDict[id] = giftContents;
			}
		}		
	}

	/// <summary>
	/// A copy of the ID's rewards; empty for an unknown ID or none (no gift claimed yet).
	/// </summary>
	public List<ResourceContent> GetADsRewards(string id)
	{
		return id != null && adsDict.ContainsKey(id) ? new List<ResourceContent>(adsDict[id]) : new List<ResourceContent>();
	}
}
