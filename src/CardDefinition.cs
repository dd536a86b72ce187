using UnityEngine;

/// <summary>
/// One card of the card table. Player and enemy cards are collected by the player; boss cards
/// belong to the bosses.
/// </summary>
[System.Serializable]
public class CardDefinition
{
	public enum CardSide
	{
		Player,
		Enemy,
		Boss
	}

	/// <summary>
	/// Exp cards are universal cards that only feed other cards' upgrades.
	/// </summary>
	public enum CardSlot
	{
		Pet,
		Item,
		Mount,
		Exp
	}

	public enum CardType
	{
		Common,
		Rare,
		Epic
	}

	public string ID;
	/// <summary>
	/// Localisation key of the card's name.
	/// </summary>
	public string Name;
	public CardSide Side;
	public CardSlot Slot;
	public CardType Type;
	/// <summary>
	/// The four attributes of the card's booster at level 1, and what each level above adds.
	/// </summary>
	public float[] Attributes = new float[4];
	public float[] AttributesPerLevel = new float[4];

	public float[] GetAttributes(int level)
	{
		float[] values = new float[4];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = Attributes[i] + AttributesPerLevel[i] * (Mathf.Max(level, 1) - 1);
		}
		return values;
	}

	public Sprite GetCardFace()
	{
		return Resources.Load<Sprite>("Cards/" + ID);
	}

	/// <summary>
	/// The face without its frame, used as a player avatar.
	/// </summary>
	public Sprite GetCardFaceNoBg()
	{
		return Resources.Load<Sprite>("Cards/NoBg/" + ID);
	}
}
