/*
 * Each test boots the game through GameHost with its own PlayerPrefs file, drives it by tapping
 * named handlers, reads the screen as text from Show and shuts the host down in Dispose. xUnit
 * builds a new instance per test, so boot and shutdown wrap every fact.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu side booted through the host as a player starts the game: login, the main menu and its
/// navigation.
/// </summary>
public class MenuTests : IDisposable
{
	public MenuTests()
	{
		// A new Guid per instance gives each test a separate prefs path, set before Boot runs.
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid() + ".json"));
		Assert.True(GameHost.Boot());
	}

	public void Dispose()
	{
		GameHost.Shutdown();
	}

	[Fact]
	public void LaunchReachesMainMenuWithLoginWallet()
	{
		string menu = GameHost.Show();

		Assert.Contains("[UI_MainMenu]", menu);
		Assert.Contains("coinAmount: " + GameHost.Server.State.Wallet["COINS"], menu);
		Assert.Contains("diamondAmount: " + GameHost.Server.State.Wallet["GEMS"], menu);
		// Checks the client's wallet as well, not only the displayed text.
		Assert.Equal(GameHost.Server.State.Wallet["GEMS"], Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(Wallet.Currency.GEMS));
	}

	[Fact]
	public void SettingsOpenAndBackKeyClosesThem()
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenSettingView"));
		Assert.Contains("[SettingView]", GameHost.Show());

		GameHost.Back();
		GameHost.Wait(1);

		Assert.DoesNotContain("[SettingView]", GameHost.Show());
		Assert.True(GameHost.MainMenuShown);
	}

	[Fact]
	public void RefusedRequestEndsInPromptBoxAndLostServerInRetryPanel()
	{
		Assert.Equal("", GameHost.Tap("SigninPanel.OnClaimClicked"));
		GameHost.Wait(1);
		GameHost.Tap("UI_ShowAwardView.CloseView");
		// The first claim is granted and its award view closed; claiming again is expected to be
		// refused with a prompt box.
		Assert.Equal("", GameHost.Tap("SigninPanel.OnClaimClicked"));
		GameHost.Wait(1);
		Assert.Contains("[UI_promptBox]", GameHost.Show());

		// With the server disposed, the next request must end in the retry panel within ten
		// RunUntil steps.
		GameHost.Server.Dispose();
		Assert.Equal("", GameHost.Tap("UI_MainMenu.OpenTask"));
		Assert.True(GameHost.RunUntil(() => GameHost.Show().Contains("[RetryPanel]"), 10));
	}

	[Fact]
	public void QuadOfPercentSizeAndDecimalWidthGetsItsIcon()
	{
		TextWithTexture text = new GameObject("text").AddComponent<TextWithTexture>();
		text.GetComponent<TextSpriteGallery>().spriteGallery = new List<Sprite> { new Sprite { name = "Gem" } };
		text.text = "<quad name=Gem size=50% width=1.0 offsetX=0 offsetY=-2.5 />";
		Assert.Equal("Gem", text.transform.GetChild(0).GetComponent<Image>().sprite.name);
	}
}
