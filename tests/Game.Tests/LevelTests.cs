/*
 * Each test boots the host with its own player-prefs file and opens the level menu, and Dispose
 * shuts the host down; StartLevel taps a level choice and the begin button, then runs until the
 * level has a player. The tests drive the run with presses, waits and direct calls on the hero,
 * and check health, states, dialogs on screen and what the test server received.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// A level started from the menu through the host, and the damage rules the run rests on.
/// </summary>
public class LevelTests : IDisposable
{
	public LevelTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "level-tests-" + Guid.NewGuid() + ".json"));
		Assert.True(GameHost.Boot());
		// An empty string from Tap is taken as success throughout.
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
	}

	public void Dispose()
	{
		GameHost.Shutdown();
	}

	static BoostablePlayerCharacter StartLevel(string chooseHandler, params string[] args)
	{
		Assert.Equal("", GameHost.Tap(chooseHandler, args));
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		// On timeout the message shows the errors TestLoop caught and the screen.
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10), string.Join("\n", TestLoop.Errors) + GameHost.Show());
		return GameHost.Level.Player;
	}

	static bool ResurrectOffered()
	{
		ResurrectDialog dialog = UnityEngine.Object.FindObjectOfType<ResurrectDialog>();
		return dialog != null && dialog.isActiveAndEnabled;
	}

	[Fact]
	public void FirstLevelRunsJumpsDiesInGapResurrectsOnceAndGivesUp()
	{
		BoostablePlayerCharacter hero = StartLevel("UI_ChooseLevel.OnLevelClicked", "0");
		float distance = GameHost.Level.Distance;
		GameHost.Wait(1);
		Assert.True(GameHost.Level.Distance > distance);

		// ground is read before the press, so landing within 0.01 of it means the hero came back
		// to the same height.
		float ground = hero.transform.position.y;
		GameHost.Press();
		GameHost.Frames(6);
		Assert.True(hero.transform.position.y > ground + 1f);
		GameHost.Release();
		Assert.True(GameHost.RunUntil(() => hero.transform.position.y <= ground + 0.01f, 5));

		// Left without input the hero falls into a gap; the offer may take up to 60 s.
		Assert.True(GameHost.RunUntil(ResurrectOffered, 60));
		Assert.NotEqual(BattleEntity.EntityVitalityStatus.Alive, hero.VitalityStatus);
		// Read before resurrecting so the check below shows the server charged gems for it.
		int gems = GameHost.Server.State.Wallet["GEMS"];
		Assert.Equal("", GameHost.Tap("ResurrectDialog.ResurrectButtonClicked"));
		GameHost.Wait(1);
		Assert.Equal(BattleEntity.EntityVitalityStatus.Alive, hero.VitalityStatus);
		Assert.Equal(hero.MaxHealth, hero.Health);
		Assert.True(GameHost.Server.State.Wallet["GEMS"] < gems);

		// The first star (300 m) stops the run on the mission menu; the player runs on.
		Assert.True(LevelJobsTests.RunJumpingGaps(() => UnityEngine.Object.FindObjectOfType<MissionCompletedMenu>() != null, 60));
		Assert.Equal("", GameHost.Tap("MissionCompletedMenu.ContinueClicked"));
		// A fall this far on: the saver, waiting on screen, carries the hero back in under 3 s.
		Assert.True(GameHost.RunUntil(() => hero.CurrentState == OwnSideRunningBattleEntity.CharacterState.Carried, 10));
		Assert.True(GameHost.RunUntil(() => hero.CurrentState != OwnSideRunningBattleEntity.CharacterState.Carried, 3));
		Assert.True(GameHost.RunUntil(ResurrectOffered, 60));
		Assert.Equal("", GameHost.Tap("ResurrectDialog.GiveUp"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level == null && UnityEngine.Object.FindObjectOfType<UI_ChooseLevel>() != null, 10), GameHost.Show());
	}

	[Fact]
	public void EndlessRunEndsInTheBalance()
	{
		StartLevel("UI_ChooseLevel.OnEndlessClicked");
		IngameController level = GameHost.Level;
		int kills = 0;
		// Subscribed before the run goes on, so kills counts every death the level reports.
		level.ActiveBattleEntityDiedListeners += (enemy, reason, from) => kills++;
		Assert.True(GameHost.RunUntil(ResurrectOffered, 90));
		// Read before giving up, as these are what the balance is expected to send.
		int distance = (int)level.Distance, diamonds = level.GetCollected(IngameCollectables.Diamond);
		Assert.Equal("", GameHost.Tap("ResurrectDialog.GiveUp"));

		Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_GameBalance>() != null, 10));
		Assert.Contains("[UI_GameBalance]", GameHost.Show());
		// The balance sends the monsters destroyed (the server's score counts 10 each) and the diamonds picked up.
		Assert.True(kills > 0 && diamonds > 0);
		// For example 412 m and 3 kills must be stored as 442.
		Assert.Equal(distance + kills * 10, GameHost.Server.State.EndlessRuns[0].Item2);
		Assert.Equal(diamonds, GameHost.Server.State.Counters["diamonds_count"]);
	}

	[Fact]
	public void DamageRulesInvincibleDizzyGapAndOutOfScreen()
	{
		BoostablePlayerCharacter hero = StartLevel("UI_ChooseLevel.OnLevelClicked", "0");
		GameHost.Wait(1);
		int health = hero.Health;

		hero.Invincible = true;
		// A true result is not lost health: this invincible hit and the LoseControl hit below both
		// return true and leave health unchanged.
		Assert.True(hero.TakeDamage(1, null, BattleEntity.DamageSourceType.EnemyDefault));
		Assert.Equal(health, hero.Health);
		hero.Invincible = false;

		Assert.True(hero.TakeDamage(1, null, BattleEntity.DamageSourceType.LoseControl));
		Assert.True(hero.isDizzy);
		Assert.Equal(health, hero.Health);
		GameHost.Wait(2);
		Assert.False(hero.isDizzy);

		// Going below killHeight costs one health within a frame but does not kill outright.
		hero.transform.position = new Vector3(hero.transform.position.x, hero.killHeight - 1f, 0f);
		GameHost.Frames(1);
		Assert.Equal(health - 1, hero.Health);
		Assert.Equal(BattleEntity.EntityVitalityStatus.Alive, hero.VitalityStatus);

		GameHost.Wait(3);
		Vector3 target = GameHost.Level.playerTarget.GetTargetPosition();
		// More than killDistanceXFromTarget ahead of the player target counts as out of screen and
		// costs one more.
		hero.transform.position = new Vector3(target.x + hero.killDistanceXFromTarget + 1f, hero.transform.position.y, 0f);
		GameHost.Frames(1);
		Assert.Equal(health - 2, hero.Health);
	}

	[Fact]
	public void TwoDizzySpellsGiveTheInputBackAndAFrozenHeroCarriedThaws()
	{
		BoostablePlayerCharacter hero = StartLevel("UI_ChooseLevel.OnLevelClicked", "0");
		// Frozen in a snowman, with a follower that keeps away while he is carried gone: being carried thaws him.
		SkeletonAnimation snowman = new GameObject("Snowman").AddComponent<SkeletonAnimation>();
		FollowTarget follower = new GameObject("Follower").AddComponent<FollowTarget>();
		follower.followPlayerOnCarried = false;
		GameHost.Frames(1);
		UnityEngine.Object.Destroy(follower.gameObject);
		hero.StartFreezeSequence(10f, snowman);
		GameHost.Frames(1);
		// Counted here so any error logged while the hero is carried or thawing raises the count.
		int errors = TestLoop.Errors.Count;
		hero.MakeCharacterCarried(true);
		Assert.Equal(OwnSideRunningBattleEntity.CharacterState.Carried, hero.CurrentState);
		hero.MakeCharacterCarried(false);
		// A destroyed Unity object compares equal to null, so this waits for the thaw to remove
		// the snowman.
		Assert.True(GameHost.RunUntil(() => snowman == null, 2));
		Assert.Equal(errors, TestLoop.Errors.Count);

		// Losing control twice within the 1.5 s of dizziness: the input comes back when both are over.
		hero.TakeDamage(1, null, BattleEntity.DamageSourceType.LoseControl);
		GameHost.Wait(0.3f);
		hero.TakeDamage(1, null, BattleEntity.DamageSourceType.LoseControl);
		GameHost.Wait(1.6f);
		// The second spell started at 0.3 s and ends at 1.8 s; this check comes at 1.9 s, after
		// both.
		Assert.False(hero.isDizzy);
		Assert.False(hero.PlayerInputDisabled, GameHost.Show());
		// The 10 s freeze would still run by now, so this shows carrying ended it.
		Assert.NotEqual(OwnSideRunningBattleEntity.CharacterState.Freeze, hero.CurrentState);
	}
}
