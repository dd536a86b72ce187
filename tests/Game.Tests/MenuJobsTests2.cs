/*
 * Boots the game through GameHost and uses the menu's services as a player would. Each result is
 * checked on the client's GameState, the server state, the screen text or the captured console
 * log. Each instance gets its own PlayerPrefs file and a console writer that is cleared right
 * after boot. Dispose restores the console, shuts the host down and puts the language back to
 * English. Several tests set server state such as MetaEvents or LastSucceedStage and mark the
 * client out of sync so it logs in again with that state. The tutorial tests then ask TutorialTap
 * what to tap next until CustomSequenceManager reports the sequence no longer active.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Weldarix.Server;
using Xunit;

/// <summary>
/// The menu's services (M15-M26) booted through the host and used as a player does: tasks, mail, settings,
/// profile, social, languages, tutorials, analytics, network retry, more games, consumables, notifications.
/// </summary>
public class MenuServicesTests : IDisposable
{
	/// <summary>
	/// Every tutorial sequence id the tests know. A test marks all but the ones under test as done
	/// in MetaEvents, so only those can start.
	/// </summary>
	static readonly string[] Tutorials =
	{
		"IngameTutorialSequence",
		"TutorialSequencePlayCutsceneInLevels", "TutorialSequenceStartFirstLevel", "TutorialSequenceGetFirstCard",
		"TutorialSequenceChooseFirstLevel", "TutorialSequenceEquipFirstCard", "TutorialSequenceStartSecondLevel",
		"TutorialSequenceMissionPanel", "TutorialSequenceLevelChoose", "TutorialSequenceIndoorCutscene",
		"TutorialSequenceStartThirdLevel", "TutorialSequenceUnlockPvP", "TutorialSequenceRename",
		"TutorialSequenceSetDefense", "TutorialSequenceFirstPvPBattle", "TutorialSequencePvPShop",
	};

	/// <summary>
	/// Receives the console during a test; analytics, social and failure lines are asserted from
	/// it.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	/// <summary>
	/// The console before the redirect, put back in Dispose.
	/// </summary>
	readonly TextWriter console = Console.Out;

	public MenuServicesTests()
	{
		// Set before Boot; a fresh name per instance keeps one test's prefs out of the next.
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "menu-services-tests-" + Guid.NewGuid() + ".json"));
		Console.SetOut(log);
		Assert.True(GameHost.Boot());
		// What the last test's scenes sent when they were taken down is not this test's.
		log.GetStringBuilder().Clear();
	}

	public void Dispose()
	{
		Console.SetOut(console);
		GameHost.Shutdown();
		// The language is kept in a static of the game: a test that failed half way must not leave it to the next.
		if (FontManage.ActiveLanguage != "en")
		{
			FontManage.SetLanguage("en");
		}
	}

	static GameState Client
	{
		// The client's state, kept next to Server so both sides can be compared.
		get { return Singleton<GameState>.Instance; }
	}

	static PlayerState Server
	{
		get { return GameHost.Server.State; }
	}

	/// <summary>Taps the list entry (a button whose label starts with the text), as the player taps a row.</summary>
	static void TapEntry(string name, string text)
	{
		// Exactly one button must have this name and a child label starting with the text, or
		// Single throws. The button must be interactable before its onClick runs, so a disabled
		// row fails the test instead of being clicked.
		Button entry = UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == name && b.GetComponentInChildren<Text>().text.StartsWith(text));
		Assert.True(entry.interactable);
		entry.onClick.Invoke();
		GameHost.Wait(1);
	}

	/// <summary>Begins the level chosen on the checkpoint screen, runs until the resurrect offer and gives up; true once back in the menu.</summary>
	static bool PlayFirstLevelAndGiveUp()
	{
		// The player must exist within 10 and the resurrect offer must show within 60. After the
		// player gives up, the level chooser must come back with no level loaded.
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10));
		Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResurrectDialog>() != null && UnityEngine.Object.FindObjectOfType<ResurrectDialog>().isActiveAndEnabled, 60));
		Assert.Equal("", GameHost.Tap("ResurrectDialog.GiveUp"));
		return GameHost.RunUntil(() => GameHost.Level == null && UnityEngine.Object.FindObjectOfType<UI_ChooseLevel>() != null, 10);
	}

	[Fact]
	public void TaskClaimShowsTheNextTaskAndACompletedAchievementIsClaimed()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenTask"));
		GameHost.Wait(1);
		// First Victory is task 1-1. Claiming it pays 200 coins, and Collector takes its place in
		// the list.
		Assert.Contains("nameText: \"First Victory\"", GameHost.Show());
		int coins = Server.Wallet["COINS"];
		Assert.Equal("", GameHost.Tap("TaskEntity.OnButtonClicked"));
		GameHost.Wait(1);
		string shown = GameHost.Show();
		Assert.Contains("[UI_ShowAwardView]", shown);
		Assert.DoesNotContain("First Victory", shown);
		Assert.Contains("nameText: \"Collector\"", shown);
		Assert.Contains("1-1", Server.TasksClaimed);
		Assert.Equal(coins + 200, Client.Wallet.GetBalanceForCurrency(Wallet.Currency.COINS));

		// These two closing taps are not asserted; they only need to clear the award view and the
		// task panel.
		GameHost.Tap("UI_ShowAwardView.CloseView");
		GameHost.Tap("TaskUI.Close");
		// The main menu's opening plays again; its buttons work once it is over.
		Assert.True(GameHost.RunUntil(() => GameHost.MainMenuShown, 5));
		// Two more cards on the server complete Card Collector. Its row claims collector and then
		// reads Claimed.
		Server.Cards["102"] = new PlayerState.Card();
		Server.Cards["103"] = new PlayerState.Card();
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenAchievements"));
		GameHost.Wait(1);
		TapEntry("entryPrefab(Clone)", "Card Collector");
		Assert.Contains("collector", Server.TasksClaimed);
		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));
		Assert.Contains("Text: \"Card Collector  Claimed\"", GameHost.Show());
	}

	[Fact]
	public void MailClaimedIsGoneWithItsRewardsAndTheNoticeShows()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenMail"));
		GameHost.Wait(1);
		// The Welcome mail adds 20 gems on both sides and is removed, leaving only Ladder reward
		// on the server and on screen.
		int gems = Server.Wallet["GEMS"];
		TapEntry("mailEntryPrefab(Clone)", "Welcome");
		Assert.Equal(gems + 20, Server.Wallet["GEMS"]);
		Assert.Equal(gems + 20, Client.Wallet.GetBalanceForCurrency(Wallet.Currency.GEMS));
		Assert.Equal(new[] { "Ladder reward" }, Server.Mails.Select(m => m.Title));

		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));
		string mail = GameHost.Show();
		Assert.Contains("[UI_Mail]", mail);
		Assert.DoesNotContain("Welcome", mail);
		Assert.Contains("Ladder reward", mail);

		Assert.Equal("", GameHost.Tap("UI_Mail.Close"));
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OnNoticeClicked"));
		GameHost.Wait(1);
		// The notice view shows the server's notice text exactly.
		Assert.Contains("noticeText: \"" + Server.Notice + "\"", GameHost.Show());
	}

	[Fact]
	public void SettingsMuteTheSoundAndSwitchTheLanguageBackAndForth()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		// One tap turns off both the music and the effects and stores N under BGMEnable.
		Assert.Equal("", GameHost.Tap("SettingView.OnSoundClicked"));
		Assert.False(Singleton<GameController>.Instance.MusicEnable);
		Assert.False(Singleton<GameController>.Instance.SFXEnable);
		Assert.Equal("N", PlayerPrefs.GetString("BGMEnable"));

		Assert.Equal("", GameHost.Tap("SettingView.SetFont"));
		UI_FontSetItem[] languages = UnityEngine.Object.FindObjectsOfType<UI_FontSetItem>();
		// language2 is selected at start. Entry 0 selects zh-CHS with exactly one item selected,
		// and entry 2 goes back to en. Each choice logs in again, so each waits for the main menu.
		Assert.Equal("language2", languages.Single(item => item.isSelect).name);
		Assert.Equal("", GameHost.Tap("SettingView.OnClickFontSelectBtn", "0"));
		Assert.Single(languages, item => item.isSelect);
		Assert.True(GameHost.RunUntil(() => GameHost.MainMenuShown, 10));
		Assert.Equal("zh-CHS", FontManage.ActiveLanguage);
		Assert.Contains("claimText: \"领取\"", GameHost.Show());

		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Equal("", GameHost.Tap("SettingView.SetFont"));
		Assert.Equal("", GameHost.Tap("SettingView.OnClickFontSelectBtn", "2"));
		Assert.True(GameHost.RunUntil(() => GameHost.MainMenuShown, 10));
		Assert.Equal("en", FontManage.ActiveLanguage);
		Assert.Contains("claimText: \"Claim\"", GameHost.Show());
	}

	[Fact]
	public void RenameAsksForANameWhenEmptyAndTakesTheNewOne()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Equal("", GameHost.Tap("SettingView.OnRenameClicked"));
		Assert.Equal("Player1001", UnityEngine.Object.FindObjectOfType<RenameView>().nameInput.text);
		// A name that is only a space is refused with a prompt, and the server keeps the old name.
		// Hero is then accepted and counted as one rename.
		Assert.Equal("", GameHost.Execute("type nameInput  "));
		Assert.Equal("", GameHost.Tap("RenameView.OnConfirmClicked"));
		Assert.Contains("descText: \"Please enter a name.\"", GameHost.Show());
		Assert.Equal("Player1001", Server.Name);

		Assert.Equal("", GameHost.Execute("type nameInput Hero"));
		Assert.Equal("", GameHost.Tap("RenameView.OnConfirmClicked"));
		GameHost.Wait(1);
		Assert.Equal("Hero", Server.Name);
		Assert.Equal(1, Server.RenameCount);
		Assert.Contains("nameText: \"Hero\"", GameHost.Show());
	}

	[Fact]
	public void AvatarChosenAndPasswordSetFromTheSettings()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Equal("", GameHost.Tap("SettingView.OnHeadPhotoClicked"));
		// Choosing an avatar stores a non-empty id on the server, and the settings image shows the
		// very sprite the sprite manager returns for that id.
		Assert.Equal("", GameHost.Tap("SetPlayerAvatar.OnChooseButtonClicked"));
		GameHost.Wait(1);
		Assert.NotEqual("", Server.Avatar);
		Assert.Same(SceneSingleton<UI_SpritesManager>.Instance.GetUserAvatarPhoto(Server.Avatar), UnityEngine.Object.FindObjectOfType<SettingView>().playerAvatarImage.sprite);

		Assert.Equal("", GameHost.Tap("SettingView.OnSetSecretClicked"));
		Assert.Equal("", GameHost.Execute("type secretText abc"));
		// abc is refused and the server's secret stays empty; Secret42 is stored and the view
		// confirms it.
		Assert.Equal("", GameHost.Tap("SetSecretView.OnSetClicked"));
		Assert.Contains("resultText: \"The password is not valid.\"", GameHost.Show());
		Assert.Equal("", Server.Secret);
		Assert.Equal("", GameHost.Execute("type secretText Secret42"));
		Assert.Equal("", GameHost.Tap("SetSecretView.OnSetClicked"));
		GameHost.Wait(1);
		Assert.Equal("Secret42", Server.Secret);
		Assert.Contains("resultText: \"Password set.\"", GameHost.Show());
	}

	[Fact]
	public void FacebookAnswersNotSignedInAndAGiftRequestWaitsAnHourPerFriend()
	{
		// With no signed-in account the login fails, leaves no token and logs the failure.
		Assert.Equal("", GameHost.Tap("FacebookTest.OnLogInClicked"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<FacebookTest>().tokenString);
		Assert.Contains("Log in Failed", log.ToString());

		// The handler is built on the game's TimeManager, so moving the server time below also
		// ends its cooldown. RequestCounter counts dispatched requests: the second send inside the
		// cooldown adds none.
		var gifts = new GiftRequestHandler(Singleton<TimeManager>.Instance);
		var friend = new SocialUserInformation(SocialUserInformation.SocialNetworkIdentifier.Facebook, "friend1");
		HttpRequestDispatcher dispatcher = SceneSingleton<HttpRequestDispatcher>.Instance;
		int sent = dispatcher.RequestCounter;
		gifts.SendGiftRequestToUser(friend);
		Assert.True(GameHost.RunUntil(() => log.ToString().Contains("sending request to friend1 succeeded."), 5));
		gifts.SendGiftRequestToUser(friend);
		GameHost.Wait(1);
		Assert.Equal(sent + 1, dispatcher.RequestCounter);
		Assert.True(gifts.HasCooldownActive(friend));

		// The server's clock an hour on: the friend may be asked again.
		Singleton<TimeManager>.Instance.SetServerTime(DateTime.Now.AddMinutes(61));
		Assert.False(gifts.HasCooldownActive(friend));
		// A third send after the cooldown goes out, so the counter reaches sent + 2.
		gifts.SendGiftRequestToUser(friend);
		GameHost.Wait(1);
		Assert.Equal(sent + 2, dispatcher.RequestCounter);
	}

	/// <summary>A label of a persistent panel (the overlay lives through scene loads) translated by its key.</summary>
	static Text Label<T>(string key) where T : Translatable
	{
		// The object is built inactive, so the translatable's start-up does not run until the Key
		// is set and the label sits under Overlay. Activating it last lets it translate with its
		// key.
		GameObject go = new GameObject(typeof(T).Name, typeof(RectTransform));
		go.SetActive(false);
		Text text = go.AddComponent<Text>();
		go.AddComponent<T>().Key = key;
		go.transform.SetParent(GameObject.Find("Overlay").transform);
		go.SetActive(true);
		return text;
	}

	[Fact]
	public void RefreshingLabelsFollowTheLanguageChangeAndPlainOnesKeepTheirText()
	{
		// Both labels start in English. After entry 0 is picked, the refreshing label follows the
		// new language while the plain one keeps the text it got when it started.
		Text live = Label<TranslatableRefresh>("UI.Notice.Null");
		Text plain = Label<Translatable>("UI.Notice.Null");
		Assert.Equal("No notice at the moment.", live.text);

		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Equal("", GameHost.Tap("SettingView.SetFont"));
		Assert.Equal("", GameHost.Tap("SettingView.OnClickFontSelectBtn", "0"));
		Assert.True(GameHost.RunUntil(() => GameHost.MainMenuShown, 10));
		string shown = GameHost.Show();
		Assert.Contains("TranslatableRefresh: \"暂无公告。\"", shown);
		Assert.Contains("Translatable: \"No notice at the moment.\"", shown);

		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Equal("", GameHost.Tap("SettingView.SetFont"));
		Assert.Equal("", GameHost.Tap("SettingView.OnClickFontSelectBtn", "2"));
		// After switching back with entry 2, the refreshing label reads English again.
		Assert.Equal("No notice at the moment.", live.text);
	}

	/// <summary>What a menu tutorial asks of the player now: a name, the cards shown, a cutscene's pages or a tap on its
	/// overlay; null while it shows nothing to tap.</summary>
	static string TutorialTap()
	{
		// Checks in priority order: a rename box wins over a cutscene, a cutscene over shown
		// cards, and those over the tutorial overlay. The answer is a tap name for GameHost.Tap.
		return UnityEngine.Object.FindObjectOfType<RenameView>() != null ? "RenameView.OnConfirmClicked"
			: UnityEngine.Object.FindObjectOfType<CutscenePlayer>() != null ? "CutscenePlayer.OnPageClicked"
			: UnityEngine.Object.FindObjectOfType<ShowCards>() != null ? "ShowCards.CloseShowCardsView"
			: UnityEngine.Object.FindObjectOfType<TutorialUI>() != null ? "TutorialUI.OnTutorialClicked" : null;
	}

	/// <summary>
	/// Each row holds the tutorial id, the difficulty, region and sub-level of the stage it waits
	/// for, and comma-separated opening taps. A space in a tap separates its argument, as in
	/// OnLevelClicked 2.
	/// </summary>
	[Theory]
	[InlineData("TutorialSequencePlayCutsceneInLevels", 1, 1, 1, "")]
	[InlineData("TutorialSequenceStartFirstLevel", 0, 0, -1, "")]
	[InlineData("TutorialSequenceGetFirstCard", 0, 0, 2, "")]
	[InlineData("TutorialSequenceChooseFirstLevel", 1, 1, 1, "")]
	[InlineData("TutorialSequenceEquipFirstCard", 1, 1, 1, "")]
	[InlineData("TutorialSequenceStartSecondLevel", 1, 1, 1, "")]
	[InlineData("TutorialSequenceMissionPanel", 1, 1, 2, "")]
	[InlineData("TutorialSequenceLevelChoose", 1, 1, 1, "")]
	[InlineData("TutorialSequenceIndoorCutscene", 1, 1, 3, "UI_MainMenu.PveBtnOnClick")]
	[InlineData("TutorialSequenceStartThirdLevel", 1, 1, 2, "UI_MainMenu.PveBtnOnClick,UI_ChooseLevel.OnLevelClicked 2")]
	[InlineData("TutorialSequenceUnlockPvP", 1, 1, 6, "")]
	[InlineData("TutorialSequenceRename", 1, 1, 6, "")]
	[InlineData("TutorialSequenceSetDefense", 1, 1, 6, "")]
	[InlineData("TutorialSequenceFirstPvPBattle", 1, 1, 6, "")]
	[InlineData("TutorialSequencePvPShop", 1, 1, 6, "")]
	public void MenuTutorialRunsThroughItsTapsAndIsKeptDoneOnTheServer(string id, int difficulty, int region, int sub, string opening)
	{
		// Every other tutorial done and the stage this one waits for; the game logs in again and the player opens its screen.
		Server.MetaEvents = Tutorials.Where(t => t != id).ToDictionary(t => t, t => 1);
		// Logging in again loads these MetaEvents and the stage, so only the tutorial under test
		// is left to start.
		Server.LastSucceedStage = new[] { difficulty, region, sub };
		Singleton<GameController>.Instance.ClientIsOutOfSync(true, true);
		GameHost.Wait(4);
		// Empty entries are dropped, so an empty opening taps nothing.
		foreach (string tap in opening.Split(',', StringSplitOptions.RemoveEmptyEntries))
		{
			Assert.Equal("", GameHost.Execute("tap " + tap));
			GameHost.Wait(1);
		}
		CustomSequenceManager sequences = Singleton<CustomSequenceManager>.Instance;
		// On failure the screen dump becomes the message, showing what was up instead.
		Assert.True(sequences.IsCustomSequenceActive(id), GameHost.Show());
		// Up to 20 taps. Each round waits up to 5 for the sequence to end or for something to tap,
		// and goes on only while the sequence is active; a timeout ends the loop and the asserts
		// below report it.
		for (int taps = 0; taps < 20 && GameHost.RunUntil(() => !sequences.IsCustomSequenceActive(id) || TutorialTap() != null, 5) && sequences.IsCustomSequenceActive(id); taps++)
		{
			if (UnityEngine.Object.FindObjectOfType<RenameView>() != null)
			{
				// The rename step needs a non-empty name before its confirm, as the rename test
				// shows a blank one refused.
				Assert.Equal("", GameHost.Execute("type nameInput Hero"));
			}
			Assert.Equal("", GameHost.Tap(TutorialTap()));
			GameHost.Wait(1);
		}
		Assert.False(sequences.IsCustomSequenceActive(id), GameHost.Show());
		// The server keeps the done flag, so the tutorial stays done after a later login.
		Assert.True(Server.MetaEvents.ContainsKey(id));
		Assert.True(sequences.IsCustomSequenceDone(id));
	}

	[Fact]
	public void PvPShopTutorialAfterTheFirstBattleGoesFromTheLadderToTheShop()
	{
		// Only the first-battle and PvP-shop tutorials are left, and stage 1-1-6 is reached.
		Server.MetaEvents = Tutorials.Where(t => t != "TutorialSequenceFirstPvPBattle" && t != "TutorialSequencePvPShop").ToDictionary(t => t, t => 1);
		Server.LastSucceedStage = new[] { 1, 1, 6 };
		Singleton<GameController>.Instance.ClientIsOutOfSync(true, true);
		GameHost.Wait(4);
		// The first battle's tutorial ends on the checkpoint's begin; the hero falls and the player gives up.
		while (GameHost.RunUntil(() => GameHost.Level != null || TutorialTap() != null, 5) && GameHost.Level == null)
		{
			// Taps stop once a level has loaded. If nothing to tap shows within 5 while no level
			// is up, the loop ends and the next assert fails.
			Assert.Equal("", GameHost.Tap(TutorialTap()));
		}
		Assert.True(GameHost.RunUntil(() => GameHost.Level.Player != null, 10));
		// Damage equal to the player's health ends the run at once, so the resurrect offer comes
		// without playing the level out.
		GameHost.Level.Player.TakeDamage(GameHost.Level.Player.Health, null, BattleEntity.DamageSourceType.EnemyDefault);
		Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResurrectDialog>() != null, 120), GameHost.Show());
		Assert.Equal("", GameHost.Tap("ResurrectDialog.GiveUp"));
		Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_GameBalance>() != null, 10));
		Assert.Equal("", GameHost.Tap("UI_GameBalance.Close"));

		// The ladder opens and the shop's tutorial points at its shop button.
		CustomSequenceManager sequences = Singleton<CustomSequenceManager>.Instance;
		while (GameHost.RunUntil(() => !sequences.IsCustomSequenceActive("TutorialSequencePvPShop") || TutorialTap() != null, 5) && sequences.IsCustomSequenceActive("TutorialSequencePvPShop"))
		{
			Assert.Equal("", GameHost.Tap(TutorialTap()));
		}
		// The failure message carries the errors TestLoop collected, followed by the screen.
		Assert.True(sequences.IsCustomSequenceDone("TutorialSequencePvPShop"), string.Join("\n", TestLoop.Errors) + GameHost.Show());
		// The tutorial ends with the ladder's shop open.
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<UI_Laddder_shop>());
	}

	[Fact]
	public void EventsOfARunReachAnalyticsBackInTheMenu()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", "0"));
		Assert.True(PlayFirstLevelAndGiveUp());
		// The menu's own event is logged at once, but the run's events are held back while
		// playing.
		Assert.Contains("[Analytics] mainmenu_pve", log.ToString());
		Assert.DoesNotContain("[Analytics] RunStarted", log.ToString());

		// Back in the menu, the events counted since the menu was left go out with the next batch.
		GameHost.Wait(31);
		// After 31 waits in the menu the held run events have been sent, and the collector's count
		// is back to 0.
		string sent = log.ToString();
		Assert.Contains("[Analytics] RunStarted_1", sent);
		Assert.Contains("[Analytics] RunEnded_1", sent);
		Assert.Contains("[Analytics] HundredMetersAchieved_", sent);
		Assert.Equal(0, Singleton<EventCollector>.Instance.GetEventCount());
	}

	[Fact]
	public void RetryPanelSendsTheFailedRequestAgainOnceTheServerAnswers()
	{
		// Port 0 lets the system pick a free port, and stopping the listener leaves nothing
		// listening there. A proxy pointing at it makes the mail request fail, so the retry panel
		// comes up instead of the mail.
		var closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
		closed.Stop();
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenMail"));
		Assert.True(GameHost.RunUntil(() => GameHost.Show().Contains("[RetryPanel]"), 10));
		Assert.DoesNotContain("[UI_Mail]", GameHost.Show());

		// With the proxy back at the host's server, the retry succeeds: the panel closes and the
		// mail opens with its Welcome mail.
		Environment.SetEnvironmentVariable("http_proxy", GameHost.Server.ProxyUrl);
		Assert.Equal("", GameHost.Tap("RetryPanel.OnRetryButtonClick"));
		GameHost.Wait(1);
		string shown = GameHost.Show();
		Assert.DoesNotContain("[RetryPanel]", shown);
		Assert.Contains("[UI_Mail]", shown);
		Assert.Contains("Welcome", shown);
	}

	[Fact]
	public void MoreGamesViewShowsTheServersCrossPromotedGame()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenMoreGameView"));
		GameHost.Wait(1);
		Assert.Contains("[UI_MoreGameView]", GameHost.Show());
		// The app id comes from the server, and the view's image is the sprite the sprite manager
		// holds for that id; closing removes the view.
		Assert.Equal("com.example.game1", Singleton<GameController>.Instance.CrossPromoAppId);
		Sprite content = UnityEngine.Object.FindObjectOfType<UI_MoreGameView>().contentImage.sprite;
		Assert.NotNull(content);
		Assert.Same(SceneSingleton<UI_SpritesManager>.Instance.GetCrossPromoAppContentSprite("com.example.game1"), content);

		Assert.Equal("", GameHost.Tap("UI_MoreGameView.CloseView"));
		GameHost.Wait(1);
		Assert.DoesNotContain("[UI_MoreGameView]", GameHost.Show());
	}

	[Fact]
	public void ConsumableBoughtOnTheCheckpointIsChosenUsedAtRunStartAndClearedAtRunEnd()
	{
		const ConsumableType power = ConsumableType.damageBoostConsumable;
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", "0"));
		int coins = Server.Wallet["COINS"];
		// Tapping a consumable the player has none of opens its buy window. Buying costs 600 coins
		// and gives one on both sides.
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.OnConsumableClicked", ((int)power).ToString()));
		Assert.Contains("nameText: \"Power Up\"", GameHost.Show());
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady_SetItem_SetBuyWindow.OnBuyClicked"));
		GameHost.Wait(1);
		Assert.Equal(1, Server.Items["CONSUMABLES:" + power]);
		Assert.Equal(1, Client.ConsumablesStorage.GetConsumableCount(power));
		Assert.Equal(coins - 600, Client.Wallet.GetBalanceForCurrency(Wallet.Currency.COINS));

		Assert.Equal("", GameHost.Tap("UI_ShowAwardView.CloseView"));
		// Tapping it again chooses it: it is active and the damage rate is 0.05 before the run.
		// The run spends it, and after giving up it is inactive with the rate back at 0.
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.OnConsumableClicked", ((int)power).ToString()));
		Assert.True(Client.ConsumableManager.IsConsumableActive(power));
		Assert.Equal(0.05f, DamageRateModifier.Rate, 3);
		Assert.True(PlayFirstLevelAndGiveUp());
		Assert.Equal(0, Server.Items["CONSUMABLES:" + power]);
		Assert.Equal(0, Client.ConsumablesStorage.GetConsumableCount(power));
		Assert.False(Client.ConsumableManager.IsConsumableActive(power));
		Assert.Equal(0f, DamageRateModifier.Rate, 3);
	}

	[Fact]
	public void NotificationsTurnedOffStayOffWhenTheGameStartsAgain()
	{
		// Notifications start enabled; the push tap turns them off and swaps the icon to the
		// disabled sprite.
		Assert.True(Singleton<GameController>.Instance.systemNotification.IsEnabledInGame);
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Equal("", GameHost.Tap("SettingView.OnPushClicked"));
		Assert.False(Singleton<GameController>.Instance.systemNotification.IsEnabledInGame);
		SettingView settings = UnityEngine.Object.FindObjectOfType<SettingView>();
		Assert.Same(settings.pushDisableSPrite, settings.pushImage.sprite);

		// Booting again without a shutdown uses the same PlayerPrefs file, so the off setting must
		// survive; the next tap turns it back on.
		Assert.True(GameHost.Boot());
		Assert.False(Singleton<GameController>.Instance.systemNotification.IsEnabledInGame);
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Equal("", GameHost.Tap("SettingView.OnPushClicked"));
		Assert.True(Singleton<GameController>.Instance.systemNotification.IsEnabledInGame);
	}
}
