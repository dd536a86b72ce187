using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Weldarix.Server;
using Xunit;

/// <summary>
/// What a level holds, from the level table and the boss table (G6): its enemies, its buildings and its boss, started from
/// the menu through the host.
/// </summary>
public class LevelContentTests : IDisposable
{
	public LevelContentTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "level-content-tests-" + Guid.NewGuid() + ".json"));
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

	/// <summary>Starts a story level (all zero-based) from the level choice, as the player taps it.</summary>
	internal static BoostablePlayerCharacter StartLevel(int difficulty, int region, int sub)
	{
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnDifficultyClicked", difficulty.ToString()));
		if (region > 0)
		{
			Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnRegionClicked", region.ToString()));
		}
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", sub.ToString()));
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10), string.Join("\n", TestLoop.Errors) + GameHost.Show());
		return GameHost.Level.Player;
	}

	/// <summary>Runs until the condition holds (at most maxSeconds), jumping just before each gap and taking the offered
	/// resurrection, as a player would; calls watch every frame.</summary>
	static bool Play(Func<bool> until, float maxSeconds, Action watch)
	{
		BoostablePlayerCharacter hero = GameHost.Level.Player;
		int ground = LayerMask.NameToLayer("GroundLayer");
		float end = Time.realtimeSinceStartup + maxSeconds;
		while (!until() && Time.realtimeSinceStartup < end)
		{
			watch();
			ResurrectDialog dialog = UnityEngine.Object.FindObjectOfType<ResurrectDialog>();
			List<Transform> parts = UnityEngine.Object.FindObjectsOfType<BoxCollider>().Where(c => c.gameObject.layer == ground).Select(c => c.transform).ToList();
			float x = hero.transform.position.x;
			bool beforeGap = parts.Any(t => t.position.x - t.localScale.x / 2f < x + 0.5f && x - (t.position.x - t.localScale.x / 2f) < 1.2f
				&& !parts.Any(o => o != t && Mathf.Abs(o.position.x - (t.position.x - t.localScale.x / 2f - 0.1f)) < o.localScale.x / 2f));
			if (dialog != null && dialog.isActiveAndEnabled)
			{
				Assert.Equal("", GameHost.Tap("ResurrectDialog.ResurrectButtonClicked"));
			}
			else if (hero.IsGrounded && beforeGap)
			{
				GameHost.Press();
				GameHost.Release();
			}
			else
			{
				GameHost.Frames(1);
			}
		}
		return until();
	}

	[Fact]
	public void HardBossLevelBringsTheTableBossWhoseHailFallsAndWhomTheWeaponPickupsKill()
	{
		// Hard 1-2 cleared (1-based, as the game counts stages): hard 1-3 is open.
		Server.LastSucceedStage = new[] { 2, 1, 2 };
		Server.Wallet["GEMS"] = 1000;
		StartLevel(1, 0, 2);
		IngameController level = GameHost.Level;
		HailBoss boss = Assert.IsType<HailBoss>(level.BossInstance);
		Assert.True(level.isBossBattle);
		Assert.Equal(100, boss.Health);
		Mission mission = Singleton<GameState>.Instance.MissionStatus.CurrentActiveMission;
		Assert.Equal(GameEvent.BossKilled, mission.Event);

		bool hail = false;
		Assert.True(Play(() => mission.CurrentCount == 1, 90, () => hail |= UnityEngine.Object.FindObjectOfType<Hail>() != null), GameHost.Show());
		Assert.True(hail);
		Assert.True(level.bossDie);
		Assert.Equal(BattleEntity.EntityVitalityStatus.Dead, boss.VitalityStatus);
		Assert.True(level.GetCollected(IngameCollectables.BossHitWeapon) >= 10);
	}

	[Fact]
	public void SecondLevelBringsItsEnemiesTheMonkeyThrowsAndTheCannonFiresTheHero()
	{
		BoostablePlayerCharacter hero = StartLevel(0, 0, 1);
		IngameController level = GameHost.Level;
		HashSet<Type> met = new HashSet<Type>();
		bool thrown = false, fired = false;
		Assert.True(Play(() => thrown && fired, 30, () =>
		{
			foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>().Where(c => (c is BattleEntity || c is Cannon) && Mathf.Abs(c.transform.position.x - hero.transform.position.x) < 20f))
			{
				met.Add(c.GetType());
			}
			thrown |= met.Contains(typeof(BossExplodeWeapon));
			// Shot out of the cannon, the hero flies high and fast, carried.
			fired |= hero.CurrentState == OwnSideRunningBattleEntity.CharacterState.Carried && hero.transform.position.y > 10f;
		}), GameHost.Show());
		Assert.Subset(met, new HashSet<Type> { typeof(MovingActiveBattleEntity), typeof(DestroyableBattleEntity), typeof(MonkeyAttackAction), typeof(Cannon) });
		Assert.Null(level.BossInstance);
	}

	[Fact]
	public void PvpBattleFightsTheBossTheServerNamesForTheOpponent()
	{
		// Every tutorial done and the map cleared, so the ladder is open.
		Server.MetaEvents = new[] { "IngameTutorialSequence", "TutorialSequencePlayCutsceneInLevels", "TutorialSequenceStartFirstLevel", "TutorialSequenceGetFirstCard",
			"TutorialSequenceChooseFirstLevel", "TutorialSequenceEquipFirstCard", "TutorialSequenceStartSecondLevel", "TutorialSequenceMissionPanel",
			"TutorialSequenceLevelChoose", "TutorialSequenceIndoorCutscene", "TutorialSequenceStartThirdLevel", "TutorialSequenceUnlockPvP",
			"TutorialSequenceRename", "TutorialSequenceSetDefense", "TutorialSequenceFirstPvPBattle", "TutorialSequencePvPShop" }.ToDictionary(t => t, t => 1);
		Server.LastSucceedStage = new[] { 1, 1, 6 };
		Singleton<GameController>.Instance.ClientIsOutOfSync(true, true);
		GameHost.Wait(4);
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PvpBtnOnClick"));
		GameHost.Wait(3);
		UI_Ranking_Entity opponent = UnityEngine.Object.FindObjectsOfType<UI_Ranking_Entity>().First(e => e.nameText.text != Singleton<GameController>.Instance.UserName);
		opponent.OnEntityClicked();
		GameHost.Wait(1);
		Assert.Equal("", GameHost.Tap("UI_DetailInfo.OnFightClicked"));
		GameHost.Wait(1);
		// What the ladder showed of the opponent is not what the battle fights: the server's answer to its start is.
		ArenaHandler arena = Singleton<GameState>.Instance.ArenaOffice;
		arena.CurrentOpponent.bossId = "";
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10), GameHost.Show());

		string bossId = arena.CurrentOpponent.bossId;
		Assert.StartsWith("boss_", bossId);
		BossEntity boss = GameHost.Level.BossInstance;
		Assert.NotNull(boss);
		Assert.Equal(bossId + "(Clone)", boss.name);
		Assert.Equal(GameDatas.levels.GetBoss(bossId).血量, boss.Health);
	}
}
