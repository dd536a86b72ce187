using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card table ("cards"): every card, the upgrade costs by rarity and level, and the berry
/// spawn timings of the companion boosters.
/// </summary>
public class CardDefinitions : ScriptableObject
{
	public CardDefinition[] cards;
	public CardUpgradeCost[] upgradeCosts;
	public MagicBerryTime[] berryTimes;

	private Dictionary<string, CardDefinition> cardDefinitionDict;
	private Dictionary<string, MagicBerryTime> berryTimeDict;

	/// <summary>
	/// The cost of raising a card of one rarity from a level to the next: the fragments first, then
	/// the coins.
	/// </summary>
	[System.Serializable]
	public class CardUpgradeCost
	{
		public CardDefinition.CardType type;
		public int level;
		public int[] cost;
	}

	public Dictionary<string, CardDefinition> CardDefinitionDict
	{
		get
		{
			if (cardDefinitionDict == null)
			{
				cardDefinitionDict = new Dictionary<string, CardDefinition>();
				foreach (CardDefinition card in cards)
				{
					cardDefinitionDict[card.ID] = card;
				}
			}
			return cardDefinitionDict;
		}
	}

	public Dictionary<string, MagicBerryTime> BerryTimeDict
	{
		get
		{
			if (berryTimeDict == null)
			{
				berryTimeDict = new Dictionary<string, MagicBerryTime>();
				foreach (MagicBerryTime time in berryTimes)
				{
					berryTimeDict[time.ID] = time;
				}
			}
			return berryTimeDict;
		}
	}

	public static CardDefinition GetDefinitionForCardId(string id)
	{
		return GameDatas.cards.GetCardDefinition(id);
	}

	/// <summary>
	/// Null for an unknown id.
	/// </summary>
	public CardDefinition GetCardDefinition(string id)
	{
		CardDefinition def;
		return id != null && CardDefinitionDict.TryGetValue(id, out def) ? def : null;
	}

	/// <summary>
	/// Null when the card is already at its top level.
	/// </summary>
	public List<int> GetCardUpgradeCost(CardDefinition.CardType type, int level)
	{
		foreach (CardUpgradeCost upgradeCost in upgradeCosts)
		{
			if (upgradeCost.type == type && upgradeCost.level == level)
			{
				return new List<int>(upgradeCost.cost);
			}
		}
		return null;
	}
}
