/*
 * Gives the game's static tables through one static class, each built the first time its property
 * is read and then shared for the rest of the process. Three are read from named configuration
 * resources through ConfigurationLoader, and the other five are constructed directly. Lazy<T> in
 * its default mode also makes that first read thread-safe, so two callers never build the same
 * table twice.
 */
using System;

/// <summary>
/// The configuration tables, each loaded on first use.
/// </summary>
public static class GameDatas
{
	/// <summary>
	/// Reading any property below runs its factory; a factory that throws makes the Lazy rethrow
	/// the same exception on later reads as well.
	/// </summary>
	private static readonly Lazy<CardDefinitions> cardTable = new Lazy<CardDefinitions>(() => ConfigurationLoader.Load<CardDefinitions>("cards"));
	private static readonly Lazy<GameDataConfig> configTable = new Lazy<GameDataConfig>(() => ConfigurationLoader.Load<GameDataConfig>("gameConfig"));
	private static readonly Lazy<ConsumableDefinitions> consumableTable = new Lazy<ConsumableDefinitions>(() => ConfigurationLoader.Load<ConsumableDefinitions>("consumables"));
	private static readonly Lazy<GameDailyGifts> dailyGiftTable = new Lazy<GameDailyGifts>(() => new GameDailyGifts());
	private static readonly Lazy<GameDataLevels> levelTable = new Lazy<GameDataLevels>(() => new GameDataLevels());
	private static readonly Lazy<GameDataMatches> matchTable = new Lazy<GameDataMatches>(() => new GameDataMatches());
	private static readonly Lazy<GameDataPurchases> purchaseTable = new Lazy<GameDataPurchases>(() => new GameDataPurchases());
	private static readonly Lazy<SigninGifts> signinTable = new Lazy<SigninGifts>(() => new SigninGifts());

	public static CardDefinitions cards { get { return cardTable.Value; } }
	public static GameDataConfig configs { get { return configTable.Value; } }
	public static ConsumableDefinitions consumables { get { return consumableTable.Value; } }
	public static GameDailyGifts dailyGifts { get { return dailyGiftTable.Value; } }
	public static GameDataLevels levels { get { return levelTable.Value; } }
	public static GameDataMatches matches { get { return matchTable.Value; } }
	public static GameDataPurchases purchases { get { return purchaseTable.Value; } }
	public static SigninGifts signinGifts { get { return signinTable.Value; } }

	/// <summary>
	/// The hero's health at the start of a run.
	/// </summary>
	public static int GetStartingHealth()
	{
		// Reads configs, so the first call loads the gameConfig table.
		return configs.StartingHealth;
	}
}
