/*
 * Plays menu jobs through GameHost and checks each result in three places: the client's GameState,
 * the server state reached through GameHost.Server.State, and the screen text that GameHost.Show
 * returns. Each test instance boots the host in its constructor with its own PlayerPrefs file and
 * a captured console. Dispose undoes the process-wide changes: console output, paid product ids,
 * the host and the active language. Most tests first change server state, then call LogInAgain so
 * the client reloads it, then tap through GameHost.Tap, which returns an empty string on success.
 * The asserts imply a new player starts with 100 gems, 2000 coins and 5 hearts.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Weldarix.Server;
using Xunit;

/// <summary>
/// Menu jobs that a new player could not finish before: map chests, boss upgrade, daily tasks, the sign-in's third day,
/// the mission-panel tutorial's tasks, the card reveal's taps, offers, events and languages, played through the host
/// from the main menu.
/// </summary>
public class MenuIssueTests : IDisposable
{
	/// <summary>
	/// Collects everything the game writes to the console during one test, so asserts can search it
	/// for text such as an exception or a request counter error.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	/// <summary>
	/// Console.Out as it was before the constructor redirected it; Dispose puts it back so the
	/// runner and later tests write to the real console.
	/// </summary>
	readonly TextWriter console = Console.Out;

	public MenuIssueTests()
	{
		// xUnit builds a new instance for every test, and a fresh file name each time means no
		// PlayerPrefs survive from an earlier test. It is set before Boot so the booted game uses
		// this file.
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "menu-issue-tests-" + Guid.NewGuid() + ".json"));
		Console.SetOut(log);
		// Every test body starts from a booted host; a false return fails the constructor, so the
		// body never runs.
		Assert.True(GameHost.Boot());
	}

	public void Dispose()
	{
		Console.SetOut(console);
		// TestPaidProductIds is static, so a product marked paid here would otherwise make the
		// next test's purchases succeed.
		UnityPurchasing.TestPaidProductIds.Clear();
		GameHost.Shutdown();
		// Tests that switch language through the settings leave it switched, and the other tests'
		// text asserts expect the English labels.
		if (FontManage.ActiveLanguage != "en")
		{
			FontManage.SetLanguage("en");
		}
	}

	/// <summary>
	/// The server-side player record held by the host. Tests write it before a login and read it
	/// after a tap to see what the server recorded.
	/// </summary>
	static PlayerState Server
	{
		get { return GameHost.Server.State; }
	}

	static int Balance(Wallet.Currency currency)
	{
		// The client's own balance, compared with the server wallet to show both sides agree after
		// a reward or a cost.
		return Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(currency);
	}

	/// <summary>The tap on a button of one of several instances (the host's tap takes the first).</summary>
	static void TapOn<T>(Func<T, bool> which, Action<T> handler) where T : Component
	{
		// Single throws when no instance or more than one matches, so a wrong predicate fails the
		// test instead of tapping an arbitrary entry. The handler is called directly, and one wait
		// lets the reply arrive.
		handler(UnityEngine.Object.FindObjectsOfType<T>().Single(which));
		GameHost.Wait(1);
	}

	/// <summary>The game logs in again, as after a language change, and the main menu comes back.</summary>
	internal static void LogInAgain()
	{
		// Marking the client out of sync makes the game log in again and rebuild its state from
		// the server; this is how server changes made by a test reach the client. It then waits
		// and runs until the main menu shows, with 10 as the limit.
		Singleton<GameController>.Instance.ClientIsOutOfSync(true, true);
		GameHost.Wait(4);
		Assert.True(GameHost.RunUntil(() => GameHost.MainMenuShown, 10));
	}

	[Fact]
	public void SigninThirdDayShowsItsGemsAndPaysGemsAndHearts()
	{
		// Two days are already signed, so this claim is for day three. Day 3's entry shows its
		// alternate background and 5 gems. The claim pays X5 gems and X2 hearts: gems 100 + 5 =
		// 105 and hearts 5 + 2 = 7.
		Server.SigninCount = 2;
		LogInAgain();
		Assert.Equal("", GameHost.Tap("UIManage.ShowSigninView"));
		SigninEntry third = UnityEngine.Object.FindObjectsOfType<SigninEntry>().Single(e => e.name == "day3");
		Assert.True(third.otherBg.activeSelf);
		Assert.Equal("5", third.amountText.text);
		// The panel builds one entry per configured sign-in reward.
		Assert.Equal(GameDatas.signinGifts.GetSigninRewards().Count(), UnityEngine.Object.FindObjectOfType<SigninPanel>().currentEntries.Length);

		Assert.Equal("", GameHost.Tap("SigninPanel.OnClaimClicked"));
		GameHost.Wait(1);
		string shown = GameHost.Show();
		Assert.Contains("amount: \"X5\"", shown);
		Assert.Contains("amount: \"X2\"", shown);
		// The server and the client must both reach 105.
		Assert.Equal(105, Server.Wallet["GEMS"]);
		Assert.Equal(7, Server.Hearts);
		Assert.Equal(105, Balance(Wallet.Currency.GEMS));
	}

	[Fact]
	public void MapChestOpensOnceItsLevelsAreClearedAndPaysOnce()
	{
		// Stage 1-1-3 is cleared. Boxes 2 and 1 need more levels, so box 1 only previews its X200
		// with the receive button disabled. Box 0 asks for three cleared levels and opens.
		Server.LastSucceedStage = new[] { 1, 1, 3 };
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnMapBoxClicked", "2"));
		Assert.Equal("", GameHost.Tap("GetRewardsView.CloseRewardsView"));
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnMapBoxClicked", "1"));
		Assert.Contains("amount: \"X200\"", GameHost.Show());
		Assert.Contains("button receiveBtn (not interactable)", GameHost.Show());
		Assert.Equal("", GameHost.Tap("GetRewardsView.CloseRewardsView"));

		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnMapBoxClicked", "0"));
		string chest = GameHost.Show();
		Assert.Contains("title: \"Reward for clearing 3 levels\"", chest);
		Assert.DoesNotContain("receiveBtn (not interactable)", chest);
		Assert.Equal("", GameHost.Tap("GetRewardsView.OpenBox"));
		GameHost.Wait(1);
		Assert.Contains("amount: \"X100\"", GameHost.Show());
		// Box 0 pays 100 coins, so 2000 + 100 = 2100 on both sides, and the server counts one
		// opened chest.
		Assert.Equal(2100, Server.Wallet["COINS"]);
		Assert.Equal(2100, Balance(Wallet.Currency.COINS));
		Assert.Equal(1L, Server.MissionChests);

		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));
		// Reopening box 0 after the claim shows the button disabled, so the chest pays only once.
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnMapBoxClicked", "0"));
		Assert.Contains("button receiveBtn (not interactable)", GameHost.Show());
	}

	[Fact]
	public void BossUpgradedWithItsFragments()
	{
		// Twelve fragments and an upgrade that costs ten leave 12 - 10 = 2. The second tap is
		// refused, the level stays 2 and the shortage message shows.
		Server.Bosses["boss_1"].Frags = 12;
		Assert.Equal("", GameHost.Tap("UIManage.ShowSelectBossView"));
		Assert.Equal("", GameHost.Click("upgradeButton"));
		GameHost.Wait(1);
		Assert.Equal(2, Server.Bosses["boss_1"].Level);
		Assert.Equal(2, Server.Bosses["boss_1"].Frags);
		Assert.Equal(2, Singleton<GameState>.Instance.bossManage.GetAllBoss()[0].bossLv);
		Assert.Contains("Lv.2\"", GameHost.Show());

		Assert.Equal("", GameHost.Click("upgradeButton"));
		GameHost.Wait(1);
		Assert.Equal(2, Server.Bosses["boss_1"].Level);
		Assert.Contains("Not enough boss fragments", GameHost.Show());
	}

	[Fact]
	public void StoryRunCountsTowardTheDailyTaskWhichIsClaimedOnce()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", "0"));
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10));
		Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResurrectDialog>() != null && UnityEngine.Object.FindObjectOfType<ResurrectDialog>().isActiveAndEnabled, 60));
		// The distance is read before giving up, while the level still exists; the server's
		// distance_count for today must equal it.
		int distance = (int)GameHost.Level.Distance;
		Assert.Equal("", GameHost.Tap("ResurrectDialog.GiveUp"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level == null && UnityEngine.Object.FindObjectOfType<UI_ChooseLevel>() != null, 10));
		Assert.True(distance > 0);
		Assert.Equal(distance, Server.TodayCounters["distance_count"]);

		// Set directly to the task's 1000 target, so the task is complete without playing that
		// far.
		Server.TodayCounters["distance_count"] = 1000;
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.Close"));
		Assert.True(GameHost.RunUntil(() => GameHost.MainMenuShown, 5));
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenTask"));
		GameHost.Wait(1);
		Assert.Contains("progressText: \"1000/1000\"", GameHost.Show());
		int coins = Server.Wallet["COINS"];
		TapOn<TaskEntity>(e => e.TaskId == "daily_1", e => e.OnButtonClicked());
		// A claim is recorded as the task id plus today's local date in yyyyMMdd form. The task
		// pays 100 coins and then leaves the list.
		Assert.Contains("daily_1@" + DateTime.Now.ToString("yyyyMMdd"), Server.TasksClaimed);
		Assert.Equal(coins + 100, Balance(Wallet.Currency.COINS));
		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));
		Assert.DoesNotContain("Long Run", GameHost.Show());
	}

	[Fact]
	public void MissionPanelTutorialClaimsTheFirstTwoTasksAndPointsAtTheThird()
	{
		// Removing the tutorial's done flag and setting stage 1-1-2 makes the next login start the
		// mission-panel tutorial.
		Server.MetaEvents.Remove("TutorialSequenceMissionPanel");
		Server.LastSucceedStage = new[] { 1, 1, 2 };
		Singleton<GameController>.Instance.ClientIsOutOfSync(true, true);
		GameHost.Wait(4);
		CustomSequenceManager sequences = Singleton<CustomSequenceManager>.Instance;
		Assert.True(sequences.IsCustomSequenceActive("TutorialSequenceMissionPanel"));
		// At most ten taps, each waiting up to 5 for the tutorial overlay or for the sequence to
		// end. The tutorial claims tasks 1-1 and 1-2 on the way and ends with the third task's
		// name on screen.
		for (int taps = 0; taps < 10 && sequences.IsCustomSequenceActive("TutorialSequenceMissionPanel"); taps++)
		{
			Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<TutorialUI>() != null || !sequences.IsCustomSequenceActive("TutorialSequenceMissionPanel"), 5));
			GameHost.Tap("TutorialUI.OnTutorialClicked");
			GameHost.Wait(1);
		}
		Assert.True(sequences.IsCustomSequenceDone("TutorialSequenceMissionPanel"));
		Assert.Contains("1-1", Server.TasksClaimed);
		Assert.Contains("1-2", Server.TasksClaimed);
		Assert.Contains("nameText: \"Earthquake\"", GameHost.Show());
	}

	[Fact]
	public void EachCardOfAGemPackIsTappedWhereItLies()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenCardShop"));
		Assert.Equal("", GameHost.Tap("UI_Lottery.LotteryCard", "1"));
		GameHost.Wait(3);
		// A gem pack deals two cards, and they must lie at different positions for the tap to tell
		// them apart.
		UnopenedCard[] cards = UnityEngine.Object.FindObjectsOfType<UnopenedCard>();
		Assert.Equal(2, cards.Length);
		Assert.NotEqual(cards[0].transform.position, cards[1].transform.position);
		// Where the second card lies on the screen of the menu's orthographic camera.
		Camera camera = Camera.main;
		// An orthographic camera shows 2 * orthographicSize world units over the screen's height.
		// With a height of 600 and a size of 5 that is 60 pixels per unit, so a card 1.5 units
		// right of the camera lands at width / 2 + 90.
		float pixelsPerUnit = Screen.height / (2f * camera.orthographicSize);
		Vector3 offset = cards[1].transform.position - camera.transform.position;
		// Invariant culture keeps a dot as the decimal separator in the touch coordinates,
		// whatever the machine's locale.
		string x = (Screen.width / 2f + offset.x * pixelsPerUnit).ToString(CultureInfo.InvariantCulture);
		string y = (Screen.height / 2f + offset.y * pixelsPerUnit).ToString(CultureInfo.InvariantCulture);
		// Three press-and-release pairs at that point, each followed by waits so the reveal can
		// play out.
		for (int tap = 0; tap < 3; tap++)
		{
			GameHost.Touch(true, x, y);
			GameHost.Touch(false, x, y);
			GameHost.Wait(4);
		}
		// Only the card under the touch shows a face or a back; the other shows neither, so the
		// touch hit the card it lies over.
		Assert.True(cards[1].CardFront.activeSelf || cards[1].CardBack.activeSelf);
		Assert.False(cards[0].CardFront.activeSelf || cards[0].CardBack.activeSelf);
	}

	[Fact]
	public void CardDealRefusedByTheServerLeavesTheShopUsable()
	{
		// A deal time of now with zero coin deals makes the server refuse the coin pack. The
		// prompt box must show, and the shop's close button and pack buttons must stay usable.
		Server.CoinDealTime = DateTime.Now;
		Server.CoinDeals = 0;
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenCardShop"));
		Assert.Equal("", GameHost.Tap("UI_Lottery.LotteryCard", "0"));
		GameHost.Wait(1);
		Assert.Contains("[UI_promptBox]", GameHost.Show());
		UI_Lottery lottery = UnityEngine.Object.FindObjectOfType<UI_Lottery>();
		Assert.True(lottery.CloseViewBtn.interactable);
		Assert.All(lottery.btns, button => Assert.True(button.activeSelf));
	}

	[Fact]
	public void ChildrenDayOfferShowsWhileItsEventIsOpenAndIsBoughtOnce()
	{
		Assert.False(UnityEngine.Object.FindObjectOfType<UI_MainMenu>().childrenDayGiftBtn.activeSelf);
		// The event runs from a day ago to two days ahead, so just under 48 hours remain and the
		// countdown starts with 47.
		Server.Events["childrensDay"] = Tuple.Create(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(2));
		LogInAgain();
		Assert.True(UnityEngine.Object.FindObjectOfType<UI_MainMenu>().childrenDayGiftBtn.activeSelf);
		Assert.StartsWith("47:", UnityEngine.Object.FindObjectOfType<UI_MainMenu>().childrenDayCountdownText.text);

		// Marking the product id paid makes the store treat the purchase as paid. The bundle adds
		// 60 gems (100 to 160), and the offer's button and countdown go away.
		UnityPurchasing.TestPaidProductIds.Add("offer_bundle2");
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenChildrenDayGiftView"));
		Assert.Contains("priceText: \"$1.99\"", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_ChildrenDayGiftView.Buy"));
		GameHost.Wait(1);
		Assert.Equal(160, Server.Wallet["GEMS"]);
		Assert.False(UnityEngine.Object.FindObjectOfType<UI_MainMenu>().childrenDayGiftBtn.activeSelf);
		Assert.DoesNotContain("childrenDayCountdownText", GameHost.Show());
	}

	[Fact]
	public void DailyGiftClaimThenOffersItsAdGift()
	{
		// Before any claim there is no ad gift: the view opens empty.
		Assert.Equal("", GameHost.Tap("UIManage.NeedShowDailyGiftView"));
		// Opening the view before any ad gift exists must not throw; any exception would appear in
		// the captured log.
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.Contains("[UI_DailyGift]", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_DailyGift.Close"));

		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenDailyGift"));
		GameHost.Wait(1);
		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));
		// After the claim the view shows one Gift per ad reward for the server's current ad gift
		// id, and that list must not be empty.
		int gifts = GameDatas.dailyGifts.GetADsRewards(Server.AdGiftId).Count;
		Assert.True(gifts > 0);
		Assert.Equal(gifts, UnityEngine.Object.FindObjectsOfType<Gift>().Length);
		Assert.Contains("[UI_DailyGift]", GameHost.Show());
	}

	[Fact]
	public void LanguageWithoutTextsShowsTheEnglishOnes()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Equal("", GameHost.Tap("SettingView.SetFont"));
		Assert.Equal("", GameHost.Tap("SettingView.OnClickFontSelectBtn", "0"));
		Assert.True(GameHost.RunUntil(() => GameHost.MainMenuShown, 10));
		Assert.Contains("claimText: \"领取\"", GameHost.Show());

		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Equal("", GameHost.Tap("SettingView.SetFont"));
		// Entry 3 is a language without texts: ActiveLanguage ends as en and the claim label reads
		// Claim again.
		Assert.Equal("", GameHost.Tap("SettingView.OnClickFontSelectBtn", "3"));
		Assert.True(GameHost.RunUntil(() => GameHost.MainMenuShown, 10));
		Assert.Equal("en", FontManage.ActiveLanguage);
		Assert.Contains("claimText: \"Claim\"", GameHost.Show());
	}

	[Fact]
	public void TwoConsumablesOfARunAreUsedUpOneAfterTheOther()
	{
		// One damage boost and one shield boost on the server, both chosen before the run. Both
		// counts must drop to 0 once the run starts, with no request counter error logged, so the
		// two spend requests go out one after another.
		Server.Items["CONSUMABLES:" + ConsumableType.damageBoostConsumable] = 1;
		Server.Items["CONSUMABLES:" + ConsumableType.shieldBoostConsumable] = 1;
		LogInAgain();
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", "0"));
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.OnConsumableClicked", ((int)ConsumableType.damageBoostConsumable).ToString()));
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.OnConsumableClicked", ((int)ConsumableType.shieldBoostConsumable).ToString()));
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10));
		GameHost.Wait(2);
		Assert.Equal(0, Server.Items["CONSUMABLES:" + ConsumableType.damageBoostConsumable]);
		Assert.Equal(0, Server.Items["CONSUMABLES:" + ConsumableType.shieldBoostConsumable]);
		Assert.DoesNotContain("request counter error", log.ToString());
	}

	[Fact]
	public void CoinsGiftOfferedForATicketShowsTheMissingCoins()
	{
		// 100 coins against a 500-coin ticket: the offered coins gift shows 500 - 100 = 400
		// missing coins.
		Server.Wallet["COINS"] = 100;
		LogInAgain();
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OnMatchClicked"));
		GameHost.Wait(1);
		// The match entry is picked by its price label ending in " 500".
		TapOn<UI_MatchEntity>(e => e.ticketPrice.text.EndsWith(" 500"), e => e.OnStartClicked());
		Assert.Contains("needCoinsText: \"400\"", GameHost.Show());
	}
}
