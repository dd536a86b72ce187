using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Weldarix.Server;
using Xunit;

/// <summary>
/// PvP battles and championship matches played from the menu through the host to their end, checked on what
/// they settle: the rank, the records and the ladder; the match's rank rewards and the championship shop.
/// </summary>
public class PvpTests : IDisposable
{
	public PvpTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "pvp-tests-" + Guid.NewGuid() + ".json"));
		Assert.True(GameHost.Boot());
	}

	public void Dispose()
	{
		GameHost.Shutdown();
	}

	static PlayerState Server
	{
		get { return GameHost.Server.State; }
	}

	static int Balance(Wallet.Currency currency)
	{
		return Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(currency);
	}

	static bool ResurrectOffered()
	{
		ResurrectDialog dialog = UnityEngine.Object.FindObjectOfType<ResurrectDialog>();
		return dialog != null && dialog.isActiveAndEnabled;
	}

	/// <summary>
	/// Begins the run of the checkpoint screen: the hero falls at once (distance 0), or jumps the gaps and is
	/// resurrected for gems at each fall until he has run that far; then the player gives up and closes the balance.
	/// </summary>
	static void Play(float distance)
	{
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10), string.Join("\n", TestLoop.Errors) + GameHost.Show());
		BoostablePlayerCharacter hero = GameHost.Level.Player;
		if (distance == 0)
		{
			hero.TakeDamage(hero.Health, null, BattleEntity.DamageSourceType.EnemyDefault);
		}
		while (LevelJobsTests.RunJumpingGaps(() => ResurrectOffered() || GameHost.Level.Distance >= distance, 120) && GameHost.Level.Distance < distance)
		{
			Assert.Equal("", GameHost.Tap("ResurrectDialog.ResurrectButtonClicked"));
			GameHost.Wait(1);
			Assert.Equal(BattleEntity.EntityVitalityStatus.Alive, hero.VitalityStatus);
		}
		Assert.True(GameHost.RunUntil(ResurrectOffered, 120));
		Assert.Equal("", GameHost.Tap("ResurrectDialog.GiveUp"));
		Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_GameBalance>() != null, 10));
		Assert.Equal("", GameHost.Tap("UI_GameBalance.Close"));
	}

	static bool LadderShows(int rank)
	{
		UI_Ladder ladder = UnityEngine.Object.FindObjectOfType<UI_Ladder>();
		return ladder != null && GameHost.Show().Contains("rankTranslatable: \"My rank: " + rank + "\"");
	}

	[Fact]
	public void BattlesSettleTheRankAndTheRecordsAndOpenTheLadder()
	{
		// The defence's play button fights the nearest rival; the hero falls at once and the battle is lost.
		Assert.Equal("", GameHost.Tap("UIManage.OpenFitCard", "true", "false"));
		Assert.Equal("", GameHost.Tap("FitCards.OnPlayClicked"));
		Play(0);
		ArenaHandler arena = Singleton<GameState>.Instance.ArenaOffice;
		int rival = arena.CurrentOpponent.rankInfo.rank;
		Assert.InRange(rival, 480, 499);
		Assert.True(GameHost.RunUntil(() => LadderShows(500), 10), GameHost.Show());
		Assert.Equal(500, Server.ArenaRank);

		// From the ladder against the same rival, a long run wins his place and the points of the rank table; the
		// player has the gems for its resurrections.
		Server.Wallet["GEMS"] = 500;
		UnityEngine.Object.FindObjectOfType<UI_Ladder>().GetLastRankRival().OnEntityClicked();
		GameHost.Wait(1);
		Assert.Equal("", GameHost.Tap("UI_DetailInfo.OnFightClicked"));
		Play(1000);
		Assert.True(GameHost.RunUntil(() => LadderShows(rival), 10), GameHost.Show());
		Assert.Equal(rival, Server.ArenaRank);
		Assert.Equal(rival, arena.CurrentPlayerRank.rank);
		Assert.Equal(50, Balance(Wallet.Currency.POINTS));

		Assert.Equal("", GameHost.Tap("UI_Ladder.OnRecordClicked"));
		GameHost.Wait(1);
		UI_Ladder_Record_Entity[] records = UnityEngine.Object.FindObjectsOfType<UI_Ladder_Record_Entity>().Where(r => r.name.EndsWith("(Clone)")).ToArray();
		Assert.Equal(new[] { true, false }, records.Select(r => r.win.activeSelf));
		Assert.Equal(new[] { (500 - rival).ToString(), "0" }, records.Select(r => r.rankDelta.text));
		Assert.All(arena.PvPRecords, r => Assert.Equal("Player" + (100000 + rival), r.opponentName));
	}

	[Fact]
	public void MatchThatEndsPaysItsRankRewardsAndTheChampionshipShopSellsForThem()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OnMatchClicked"));
		GameHost.Wait(1);
		UnityEngine.Object.FindObjectsOfType<UI_MatchEntity>().Single(e => e.ticketPrice.text.EndsWith(" 500")).OnStartClicked();
		GameHost.Wait(1);
		Assert.Equal(1500, Server.Wallet["COINS"]);
		Play(0);
		int coins = Server.Wallet["COINS"];

		// The ranking of another match type has none of this run.
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OnMatchClicked"));
		GameHost.Wait(1);
		UnityEngine.Object.FindObjectsOfType<UI_MatchEntity>().Single(e => e.ticketPrice.text.EndsWith(" 10")).OnStartClicked();
		GameHost.Wait(1);
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.OnRankClicked"));
		GameHost.Wait(1);
		Assert.Contains("myRankText: \"-. Player1001  0\"", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_EndlessRank.Close"));

		// The match's time is up: its first rank is mailed the table's coins and the match's trophies.
		Server.MatchEnd = DateTime.Now;
		Assert.Equal("", GameHost.Tap("UIManage.OpenMail"));
		GameHost.Wait(1);
		Assert.Contains("Rank 1 in the COIN championship.", GameHost.Show());
		Assert.Equal("", GameHost.Click("mailEntryPrefab(Clone)"));
		GameHost.Wait(1);
		Assert.Equal(coins + 2000, Server.Wallet["COINS"]);
		Assert.Equal(5, Balance(Wallet.Currency.CHAMPIONSHIPS));
		Assert.False(Singleton<GameState>.Instance.matchHandler.IsMatchEnabled);
		GameHost.Back();

		Assert.Equal("", GameHost.Tap("UIManage.OpenMatchShop"));
		GameHost.Wait(1);
		Assert.Contains("currentPoints: \"5\"", GameHost.Show());
		UnityEngine.Object.FindObjectsOfType<UI_Laddder_shopEntity>().Single(e => e.costText.text == "3").OnBuyClicked();
		GameHost.Wait(1);
		Assert.Equal(2, Server.Wallet["CHAMPIONSHIPS"]);
		Assert.Contains("currentPoints: \"2\"", GameHost.Show());
	}

	[Fact]
	public void FailedRankingRequestGivesTheLadderBackItsButtons()
	{
		Assert.Equal("", GameHost.Tap("UIManage.OpenLadder"));
		GameHost.Wait(2);
		Server.RefusedServices.Add("pvp/ranking");
		Assert.Equal("", GameHost.Tap("UI_Ladder.OnRankClicked"));
		GameHost.Wait(5);
		Assert.Contains("[UI_promptBox]", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_Ladder.OnRecordClicked"));
		GameHost.Wait(1);
		Assert.Contains("[UI_Ladder_Record]", GameHost.Show());
	}
}
