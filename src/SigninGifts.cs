/*
 * Maps an integer date to a list of rewards, filled from the "signinGifts" asset by grouping rows
 * on 签到日期. LoadNewSettings overwrites entries keyed by array position (0, 1, 2 and so on), not by
 * any date in the JSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Weldarix.JSON;

public class SigninGifts {

	private Dictionary<int, List<ResourceContent>> rewardDict
		= new Dictionary<int, List<ResourceContent>>();

	public SigninGifts()
	{
		GameSigninRewardDefination def = ConfigurationLoader.Load<GameSigninRewardDefination>("signinGifts");
		foreach (GameSigninRewardDefination.GameSigninReward reward in def.签到奖励)
		{
			int date = reward.签到日期;
			if (!rewardDict.ContainsKey(date))
			{
				rewardDict[date] = new List<ResourceContent>();
			}
			rewardDict[date].Add(new ResourceContent(reward.奖励类型, reward.奖励ID, reward.奖励数量));
		}

	}

	public void LoadNewSettings(JSONArray newConfigs)
	{
		for (int i = 0; i < newConfigs.Length; i++)
		{
			JSONObject reward = newConfigs[i].Obj;
			List<ResourceContent> contents = Utility.LoadResourceContents(reward.GetArray("rewards"));
			// The key is the index, so the third JSON entry replaces key 2; asset keys matching no
			// index survive.
			rewardDict[i] = contents;
		}
	}

	public IEnumerable<List<ResourceContent>> GetSigninRewards()
	{
		return rewardDict.Values;
	}

	public List<ResourceContent> GetSigninReward(int date)
	{
		// Returns the stored list, not a copy, or null for an unknown date.
		return rewardDict.ContainsKey(date) ? rewardDict[date] : null;
	}



}
