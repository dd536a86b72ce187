using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map chest table ("completeBoxes"): one row a reward, the rows of one chest sharing its id.
/// Chest ids count three a difficulty and nine a region (see CompleteBoxManager).
/// </summary>
public class CompleteBoxDefinitions : ScriptableObject
{
	[System.Serializable]
	public class CompleteBoxReward
	{
		public int 宝箱ID;
		public ResourceType 奖励类型;
		public string 奖励ID;
		public int 奖励数量;
	}

	public class CompleteBox
	{
		public List<ResourceContent> rewards = new List<ResourceContent>();
	}

	public CompleteBoxReward[] 宝箱奖励;

	private static Dictionary<int, CompleteBox> boxes;

	/// <summary>
	/// Null for a chest with no rewards in the table.
	/// </summary>
	public static CompleteBox GetCompleteBoxDefinition(int boxId)
	{
		if (boxes == null)
		{
			boxes = new Dictionary<int, CompleteBox>();
			foreach (CompleteBoxReward row in ConfigurationLoader.Load<CompleteBoxDefinitions>("completeBoxes").宝箱奖励)
			{
				if (!boxes.ContainsKey(row.宝箱ID))
				{
					boxes[row.宝箱ID] = new CompleteBox();
				}
				boxes[row.宝箱ID].rewards.Add(new ResourceContent(row.奖励类型, row.奖励ID, row.奖励数量));
			}
		}
		CompleteBox box;
		return boxes.TryGetValue(boxId, out box) ? box : null;
	}
}
