using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's tuning values ("gameConfig"): daily card deals, PvP refreshes and cost, the starting
/// cards and health, and the hero's level caps and costs.
/// </summary>
public class GameDataConfig : ScriptableObject
{
	public int CoinDealsPerDay;
	public int Gem1DealsPerDay;
	public int Gem2DealsPerDay;
	public int FreeRefreshPVPCount;
	/// <summary>
	/// Paid refresh tiers: GemRefreshPVPCount[i] refreshes at RefreshPVPCost[i] gems each.
	/// </summary>
	public int[] GemRefreshPVPCount;
	public int[] RefreshPVPCost;
	public int HeartCost_PVP;
	public List<string> InitialCards;
	public int StartingHealth;
	/// <summary>
	/// Indexed by grade - 1.
	/// </summary>
	public int[] CharacterLevelCaps;
	/// <summary>
	/// Coins to leave a level, indexed by level - 1.
	/// </summary>
	public int[] CharacterLevelUpCosts;
	/// <summary>
	/// What it takes to leave a grade, indexed by grade - 1.
	/// </summary>
	public ResourceContent[] CharacterGradeUpCosts;

	public int GetCharacterLevelCap(int grade)
	{
		return CharacterLevelCaps[Mathf.Clamp(grade - 1, 0, CharacterLevelCaps.Length - 1)];
	}

	public int GetCharacterLevelUpCost(int level)
	{
		return CharacterLevelUpCosts[Mathf.Clamp(level - 1, 0, CharacterLevelUpCosts.Length - 1)];
	}

	public ResourceContent GetCharacterGradeUpCost(int grade)
	{
		return CharacterGradeUpCosts[Mathf.Clamp(grade - 1, 0, CharacterGradeUpCosts.Length - 1)];
	}

	public bool IsAbleToLevelUp(int level, int grade)
	{
		return level < GetCharacterLevelCap(grade);
	}

	/// <summary>
	/// A hero grades up once it has reached its grade's level cap, up to its highest grade.
	/// </summary>
	public bool IsAbleToGradeUp(int level, int grade, int maxGrade)
	{
		return grade < maxGrade && level >= GetCharacterLevelCap(grade);
	}
}
