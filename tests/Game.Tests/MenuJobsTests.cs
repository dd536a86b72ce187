/*
 * Plays the menu's purchases, claims and upgrades through GameHost and checks each result on the
 * client's GameState, on the server state and on the screen text from GameHost.Show. The
 * constructor gives each test instance its own PlayerPrefs file and boots the host, and Dispose
 * clears the paid product ids and shuts the host down. A paid purchase is made by adding its
 * product id to UnityPurchasing.TestPaidProductIds before the buy tap; without that the buy gives
 * nothing. The asserts start from 100 gems, 2000 coins and 5 hearts, and they check each cost or
 * reward as a difference from these.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Weldarix.Server;
using Xunit;

/// <summary>
/// The menu's jobs M3-M14, each played from the main menu through the host as a player taps them, checked
/// on the game's state, the server stand-in's state and the screen.
/// </summary>
public class MenuJobsTests : IDisposable
{
	public MenuJobsTests()
	{
		// The file name is unique per instance, so no prefs survive from an earlier test. It is
		// set before Boot.
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "menu-jobs-tests-" + Guid.NewGuid() + ".json"));
		Assert.True(GameHost.Boot());
	}

	public void Dispose()
	{
		// The paid list is static; clearing it keeps this test's paid products from applying to
		// the next test.
		UnityPurchasing.TestPaidProductIds.Clear();
		GameHost.Shutdown();
	}

	static PlayerState Server
	{
		// The server's record of the player, read after taps to see what the server kept.
		get { return GameHost.Server.State; }
	}

	static int Balance(Wallet.Currency currency)
	{
		// The client's balance, compared with the server wallet so both sides are shown to agree.
		return Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(currency);
	}

	/// <summary>The tap on a button of one of several instances (the host's tap takes the first).</summary>
	static void TapOn<T>(Func<T, bool> which, Action<T> handler) where T : Component
	{
		// Single fails the test unless exactly one instance matches; one wait follows for the
		// reply.
		handler(UnityEngine.Object.FindObjectsOfType<T>().Single(which));
		GameHost.Wait(1);
	}

	[Fact]
	public void GemShopPurchaseGivesNothingUnpaidAndTheGemsWhenPaid()
	{
		// The shop lists its prices before any purchase.
		Assert.Equal("", GameHost.Tap("UIManage.OpenGemShop"));
		Assert.Contains("priceText: \"$0.99\"", GameHost.Show());
		// Unpaid buy of the 60-gem entry: the gems stay at 100 on both sides, the loading overlay
		// is closed again and no award view opens.
		TapOn<GemShopEntity>(e => e.amountText.text == "60", e => e.Buy());
		Assert.Equal(100, Balance(Wallet.Currency.GEMS));
		Assert.Equal(100, Server.Wallet["GEMS"]);
		Assert.False(SceneSingletonRequireExisting<Loading>.Instance.loadingView.activeSelf);
		Assert.DoesNotContain("[UI_ShowAwardView]", GameHost.Show());

		// Once gem_small is paid, the same entry pays X60: 100 + 60 = 160 on both sides.
		UnityPurchasing.TestPaidProductIds.Add("gem_small");
		TapOn<GemShopEntity>(e => e.amountText.text == "60", e => e.Buy());
		Assert.Contains("amount: \"X60\"", GameHost.Show());
		Assert.Equal(160, Balance(Wallet.Currency.GEMS));
		Assert.Equal(160, Server.Wallet["GEMS"]);
	}

	[Fact]
	public void MonthCardBoughtThenItsDailyGemsClaimedOnce()
	{
		// With month_card paid, the first Buy purchases the card: 100 + 300 = 400 gems, and the
		// day's claim becomes available.
		UnityPurchasing.TestPaidProductIds.Add("month_card");
		Assert.Equal("", GameHost.Tap("UI_MainmenuGiftBtns.OpenMonthCardView"));
		Assert.Equal("", GameHost.Tap("UI_MonthCardView.Buy"));
		GameHost.Wait(1);
		Assert.Equal(400, Server.Wallet["GEMS"]);
		Assert.True(Singleton<GameState>.Instance.monthCardHandler.isClaimable);
		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));

		// The same button then claims the daily 100 gems (400 + 100 = 500) and turns into a
		// disabled Claimed button, so a day's gems are taken once.
		Assert.Equal("", GameHost.Tap("UI_MonthCardView.Buy"));
		GameHost.Wait(1);
		Assert.Contains("amount: \"X100\"", GameHost.Show());
		Assert.Equal(500, Balance(Wallet.Currency.GEMS));
		Assert.Equal(500, Server.Wallet["GEMS"]);
		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));
		UI_MonthCardView view = UnityEngine.Object.FindObjectOfType<UI_MonthCardView>();
		Assert.False(view.buyBtn.interactable);
		Assert.Equal("Claimed", view.buyBtnText.text);
	}

	[Fact]
	public void GiftCodeClaimedOnceThenRefusedWithTheTip()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Equal("", GameHost.Tap("SettingView.OnCdkeyClicked"));
		// Execute's type command fills keyText as if the player typed it. WELCOME pays 50 gems and
		// 500 coins: 100 to 150 and 2000 to 2500.
		Assert.Equal("", GameHost.Execute("type keyText WELCOME"));
		Assert.Equal("", GameHost.Tap("UI_CdkeyPanel.OnClaimClicked"));
		GameHost.Wait(1);
		Assert.Equal(150, Balance(Wallet.Currency.GEMS));
		Assert.Equal(2500, Server.Wallet["COINS"]);
		Assert.Contains("[UI_ShowAwardView]", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));

		// A second use of the same code is refused with the tip, and the gems stay at 150.
		Assert.Equal("", GameHost.Tap("SettingView.OnCdkeyClicked"));
		Assert.Equal("", GameHost.Execute("type keyText WELCOME"));
		Assert.Equal("", GameHost.Tap("UI_CdkeyPanel.OnClaimClicked"));
		GameHost.Wait(1);
		Assert.Contains("You have already claimed this gift.", GameHost.Show());
		Assert.Equal(150, Server.Wallet["GEMS"]);
	}

	[Fact]
	public void DailyGiftClaimedThenTheNextClaimPromptsTheWait()
	{
		// The first claim pays 300 coins and one heart: 2000 to 2300 and 5 to 6.
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenDailyGift"));
		GameHost.Wait(1);
		Assert.Equal(2300, Balance(Wallet.Currency.COINS));
		Assert.Equal(6, Server.Hearts);
		Assert.Contains("amount: \"X300\"", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));

		// A second claim right away shows a wait just under four hours and pays nothing, so the
		// coins stay at 2300.
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenDailyGift"));
		GameHost.Wait(1);
		Assert.Contains("The next gift is ready in 03:59:", GameHost.Show());
		Assert.Equal(2300, Server.Wallet["COINS"]);
	}

	[Fact]
	public void SigninClaimGivesTheFirstDayAndMarksTodayClaimed()
	{
		// The claim is tapped without opening the panel, so the panel is up after boot. Day one
		// pays 200 coins (2000 to 2200) and sets SigninCount to 1.
		Assert.Equal("", GameHost.Tap("SigninPanel.OnClaimClicked"));
		GameHost.Wait(1);
		Assert.Equal(2200, Balance(Wallet.Currency.COINS));
		Assert.Equal(2200, Server.Wallet["COINS"]);
		Assert.Equal(1, Server.SigninCount);
		Assert.True(Singleton<GameState>.Instance.HasTodaySignined);
		Assert.Contains("amount: \"X200\"", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));
		// After the claim the button is disabled and reads Claimed, so a second claim on the same
		// day is not possible.
		Assert.False(UnityEngine.Object.FindObjectOfType<SigninPanel>().claimButton.interactable);
		Assert.Contains("claimText: \"Claimed\"", GameHost.Show());
	}

	[Fact]
	public void CoinCardPackDealsACardAndTakesTheCoins()
	{
		// Fragment counts before the deal. The dealt card is the single card that is new or whose
		// count changed; Single fails if the pack changed two cards or none.
		var before = Server.Cards.ToDictionary(c => c.Key, c => c.Value.Frags);
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenCardShop"));
		Assert.Equal("", GameHost.Tap("UI_Lottery.LotteryCard", "0"));
		GameHost.Wait(3);
		// The coin pack costs 1000 coins: 2000 to 1000 on both sides.
		Assert.Equal(1000, Server.Wallet["COINS"]);
		Assert.Equal(1000, Balance(Wallet.Currency.COINS));
		string dealt = Server.Cards.Single(c => !before.ContainsKey(c.Key) || before[c.Key] != c.Value.Frags).Key;
		// The client's fragment count must match the server's, and the dealt card's translated
		// name must be on screen.
		Assert.Equal(Server.Cards[dealt].Frags, (int)Singleton<GameState>.Instance.cardManage.GetCard(dealt).frags);
		Assert.Contains("nameText: \"" + CardDefinitions.GetDefinitionForCardId(dealt).Name.Translate() + "\"", GameHost.Show());
		// One coin deal of the day's allowance is used.
		Assert.Equal(Singleton<GameState>.Instance.CardDealer.CoinDealsPerDay - 1, Singleton<GameState>.Instance.CardDealer.RestCoinDeals);
	}

	[Fact]
	public void CardUpgradeTakesFragmentsAndCoinsAndEquipReplacesTheSlotsCard()
	{
		// Card 101 has 12 fragments, enough for one upgrade at 10 fragments and 500 coins (12 to
		// 2, 2000 to 1500). Card 103 is given at its defaults so it can be equipped later.
		Server.Cards["101"].Frags = 12;
		Server.Cards["103"] = new PlayerState.Card();
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenChooseCards"));
		GameHost.Wait(1);
		TapOn<CardUI>(c => c.CardId == "101", c => c.ShowCardMsg());
		Assert.Equal("", GameHost.Tap("CardMsgView.OnUpgradeClicked"));
		GameHost.Wait(1);
		Assert.Equal(2, Server.Cards["101"].Level);
		Assert.Equal(2, Server.Cards["101"].Frags);
		Assert.Equal(1500, Server.Wallet["COINS"]);
		// The client's card level and the shown label must follow the server's new level.
		Assert.Equal(2, Singleton<GameState>.Instance.cardManage.GetCard("101").cardLv);
		Assert.Equal(1500, Balance(Wallet.Currency.COINS));
		Assert.Contains("levelText: \"Lv.2\"", GameHost.Show());

		Assert.Equal("", GameHost.Tap("CardMsgView.Close"));
		Assert.Equal("", GameHost.Tap("UI_ChooseCards.Close"));
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		// Level index 1 is chosen before the equip, and the begin below must still start that
		// level.
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", "1"));
		TapOn<CardUI>(c => c.CardId == "103", c => c.ShowCardMsg());
		Assert.Equal("", GameHost.Tap("CardMsgView.OnEquipClicked"));
		GameHost.Wait(1);
		// Equipping 103 replaces 101 in the slots on both the server and the client. Sorting makes
		// the compare independent of slot order.
		Assert.Equal(new[] { "103", "104", "105" }, Server.EquippedCards.OrderBy(id => id));
		Assert.Equal(new[] { "103", "104", "105" }, Singleton<GameController>.Instance.SelectedCards.Select(c => c.ID).OrderBy(id => id));
		// The equip's reply keeps the level chosen: 1-2 starts.
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.Equal(new[] { 0, 0, 1 }, Server.SelectedLevel);
	}

	[Fact]
	public void HeroLevelUpSpendsItsCoinsAndIsRefusedWhenShort()
	{
		CharacterManager heroes = Singleton<GameState>.Instance.OwnedCharacters;
		int hero = Singleton<GameState>.Instance.CurrentCharacter;
		Assert.Equal("", GameHost.Tap("UIManage.OpenPlayerInfo"));
		GameHost.Wait(1);
		Assert.Equal("", GameHost.Tap("UI_PlayerInfo.UpLevelPromptBox"));
		// Level 1 to 2 costs 100 coins, so the coins go from 2000 to 1900.
		Assert.Contains("levelCost: \"100\"", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_UpLevelPlayer.UpLevel"));
		GameHost.Wait(1);
		Assert.Equal(2, heroes.GetCharacterLevel(hero));
		Assert.Equal(1900, Server.Wallet["COINS"]);
		Assert.Contains("[UI_UpLevelSuccess]", GameHost.Show());

		// Level 2 costs 200 coins.
		Server.Wallet["COINS"] = 199;
		// One coin short: the refusal leaves level 2 and 199 coins and shows the error prompt.
		Assert.Equal("", GameHost.Tap("UI_PlayerInfo.UpLevelPromptBox"));
		Assert.Equal("", GameHost.Tap("UI_UpLevelPlayer.UpLevel"));
		GameHost.Wait(1);
		Assert.Equal(2, heroes.GetCharacterLevel(hero));
		Assert.Equal(199, Server.Wallet["COINS"]);
		Assert.Contains("You are offline.", GameHost.Show());

		// The server keeps the paid level for the next login.
		MenuIssueTests.LogInAgain();
		// The level comes back from the server after the new login.
		Assert.Equal(2, Singleton<GameState>.Instance.OwnedCharacters.GetCharacterLevel(hero));
	}

	[Fact]
	public void HeroLevelUpToTheCapForGemsThenGradeUpForItsGemsRefusedWhenShort()
	{
		CharacterManager heroes = Singleton<GameState>.Instance.OwnedCharacters;
		int hero = Singleton<GameState>.Instance.CurrentCharacter;
		Assert.Equal("", GameHost.Tap("UIManage.OpenPlayerInfo"));
		GameHost.Wait(1);
		// UpMaxLevel takes the hero straight to level 10 and is paid in gems, leaving 84 on both
		// sides.
		Assert.Equal("", GameHost.Tap("UI_PlayerInfo.UpMaxLevel"));
		GameHost.Wait(1);
		Assert.Equal(10, heroes.GetCharacterLevel(hero));
		// The coins of levels 1 to 9 (100 to 900) at 300 a gem, rounded up: 16 gems.
		Assert.Equal(84, Server.Wallet["GEMS"]);
		Assert.Equal(84, Balance(Wallet.Currency.GEMS));
		Assert.Contains("[UI_UpLevelSuccess]", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_PlayerInfo.UpGrade"));
		// A grade-up costs 20 gems. With 19 it is refused and the grade stays 1; with exactly 20
		// it succeeds and leaves 0.
		Assert.Contains("upGradeCost: \"20\"", GameHost.Show());
		Server.Wallet["GEMS"] = 19;
		Assert.Equal("", GameHost.Tap("UI_UpGradePlayer.UpGrade"));
		GameHost.Wait(1);
		Assert.Equal(1, heroes.GetCharacterGrade(hero));
		Assert.Contains("You are offline.", GameHost.Show());

		Server.Wallet["GEMS"] = 20;
		Assert.Equal("", GameHost.Tap("UI_UpGradePlayer.UpGrade"));
		GameHost.Wait(1);
		Assert.Equal(2, heroes.GetCharacterGrade(hero));
		Assert.Equal(0, Server.Wallet["GEMS"]);
		// The second skill unlocks at two stars.
		Assert.DoesNotContain("角色升星至2星后解锁", GameHost.Show());

		// The server keeps the level and grade for the next login.
		MenuIssueTests.LogInAgain();
		// Read again after the login, so the asserts see the characters as loaded from the server.
		heroes = Singleton<GameState>.Instance.OwnedCharacters;
		Assert.Equal(10, heroes.GetCharacterLevel(hero));
		Assert.Equal(2, heroes.GetCharacterGrade(hero));
		Assert.Equal("", GameHost.Tap("UIManage.OpenPlayerInfo"));
		GameHost.Wait(1);
		Assert.DoesNotContain("角色升星至2星后解锁", GameHost.Show());
	}

	[Fact]
	public void StarChestClaimedOnceAndMissionStartTakesAHeart()
	{
		// One star on each of the first two levels. The first star chest (0_1) pays 300 coins,
		// 2000 to 2300.
		Server.LevelStars["0_0_1"] = 1;
		Server.LevelStars["0_0_2"] = 1;
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnStarBoxClicked"));
		Assert.Equal("", GameHost.Tap("UI_StarBox.GetAward", "0"));
		GameHost.Wait(1);
		Assert.Contains("0_1", Server.StarChests);
		Assert.Equal(2300, Server.Wallet["COINS"]);
		Assert.Equal(2300, Balance(Wallet.Currency.COINS));
		Assert.Contains("amount: \"X300\"", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));
		UI_StarBox box = UnityEngine.Object.FindObjectOfType<UI_StarBox>();
		// The claimed chest's button may be hidden or disabled; either passes, but it must not be
		// both shown and clickable.
		Assert.False(box.getAwardBtns[0].gameObject.activeSelf && box.getAwardBtns[0].interactable);
		Assert.Equal("", GameHost.Tap("UI_StarBox.CloseStarBox"));

		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", "0"));
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null, 10));
		// Starting a level spends one heart: 5 to 4 on the server and in the client's ticket
		// storage.
		Assert.Equal(4, Server.Hearts);
		Assert.Equal(4, Singleton<GameState>.Instance.GameTickets.CurrentAmountInStorage);
	}

	[Fact]
	public void EndlessRankShowsThePlayersBestRunAndItsEntryHisDetail()
	{
		// The best endless run scores 4321. The rank shows it as the info text, as the first list
		// entry and as the player's own rank, and the client's rank entry holds the same score.
		Server.EndlessRuns.Add(Tuple.Create(1, 4321, DateTime.Now));
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnEndlessClicked"));
		GameHost.Wait(1);
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.OnRankClicked"));
		GameHost.Wait(1);
		string screen = GameHost.Show();
		Assert.Contains("infoText: \"Best score: 4321\"", screen);
		Assert.Contains("button entryPrefab(Clone)\n    Text: \"1. Player1001  4321\"", screen);
		Assert.Contains("myRankText: \"1. Player1001  4321\"", screen);
		Assert.Equal(4321, Singleton<GameState>.Instance.classicHandler.userRankEntry.score);

		// Tapping the entry opens the player's detail with the name, the equipped cards in slot
		// order and the fight button hidden.
		Assert.Equal("", GameHost.Click("entryPrefab(Clone)"));
		GameHost.Wait(1);
		UI_DetailInfo detail = UnityEngine.Object.FindObjectOfType<UI_DetailInfo>();
		Assert.Equal("Player1001", detail.nameText.text);
		Assert.Equal(new[] { "101", "104", "105" }, detail.cards.Where(c => c.gameObject.activeSelf).Select(c => c.CardId));
		Assert.False(detail.fightButton.activeSelf);
	}

	[Fact]
	public void LadderRefreshesAndPointsShopSellsUntilThePointsRunOut()
	{
		// 300 points buy exactly one 300-point shop entry, leaving 0; the second buy is refused
		// with the points message.
		Server.Wallet["POINTS"] = 300;
		Assert.Equal("", GameHost.Tap("UIManage.OpenLadder"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_Ladder.OnRefreshClicked"));
		GameHost.Wait(3);
		// One refresh is used; the server count, the client count and the label showing 2 of 3
		// left must agree.
		Assert.Equal(1, Server.ArenaRefreshCount);
		Assert.Equal(1, Singleton<GameState>.Instance.ArenaOffice.CurrentRefreshCount);
		Assert.Contains("refreshCountText: \" 2 / 3\"", GameHost.Show());

		Assert.Equal("", GameHost.Tap("UI_Ladder.OnShopClicked"));
		GameHost.Wait(1);
		// The entry is picked by its cost label, and the buy shows the cards it gave.
		TapOn<UI_Laddder_shopEntity>(e => e.costText.text == "300", e => e.OnBuyClicked());
		Assert.Equal(0, Server.Wallet["POINTS"]);
		Assert.Equal(0, Balance(Wallet.Currency.POINTS));
		Assert.Contains("[ShowCards]", GameHost.Show());
		Assert.Equal("", GameHost.Tap("ShowCards.CloseShowCardsView"));

		TapOn<UI_Laddder_shopEntity>(e => e.costText.text == "300", e => e.OnBuyClicked());
		Assert.Contains("Not enough PvP points.", GameHost.Show());
	}
}
