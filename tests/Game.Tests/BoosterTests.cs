using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Weldarix.Server;
using Xunit;

/// <summary>
/// The cards' boosters, companions and mounts and the consumables' boosters in the first level, a boss card's on the
/// boss's side, started from the menu through the host (G3-G5).
/// </summary>
public class BoosterTests : IDisposable
{
	public BoosterTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "booster-tests-" + Guid.NewGuid() + ".json"));
		Assert.True(GameHost.Boot());
	}

	public void Dispose()
	{
		// A run left unfinished takes its consumables' modifiers off as its end would.
		Singleton<GameState>.Instance.ConsumableManager.Clear();
		GameHost.Shutdown();
	}

	static PlayerState Server
	{
		get { return GameHost.Server.State; }
	}

	/// <summary>Opens the first level's checkpoint with the consumables held, chooses them, and starts the run.</summary>
	static BoostablePlayerCharacter StartWith(params ConsumableType[] consumables)
	{
		foreach (ConsumableType type in consumables)
		{
			Server.Items["CONSUMABLES:" + type] = 1;
		}
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", "0"));
		foreach (ConsumableType type in consumables)
		{
			Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.OnConsumableClicked", ((int)type).ToString()));
		}
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10), string.Join("\n", TestLoop.Errors) + GameHost.Show());
		return GameHost.Level.Player;
	}

	[Fact]
	public void CardsEquippedOnTheCheckpointBringTheirBoosterCompanionAndMountIntoTheRun()
	{
		foreach (string id in new[] { "106", "108", "110" })
		{
			Server.Cards[id] = new PlayerState.Card();
		}
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", "0"));
		foreach (string id in new[] { "106", "108", "110" })
		{
			Assert.Equal("", GameHost.Tap("CardUI[CardId=" + id + "].ShowCardMsg"));
			Assert.Equal("", GameHost.Tap("CardMsgView.OnEquipClicked"));
			GameHost.Wait(1);
		}
		Assert.Equal(new[] { "106", "108", "110" }, Server.EquippedCards.OrderBy(id => id));
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10));
		BoostablePlayerCharacter hero = GameHost.Level.Player;
		var killers = new List<BattleEntity>();
		GameHost.Level.ActiveBattleEntityDiedListeners += (enemy, reason, from) => killers.Add(from);

		// Greedy Lion: the hero rides it from the start.
		Assert.True(GameHost.RunUntil(() => hero.IsMounted, 3));
		float mounted = Time.time;
		RunningMount lion = Assert.IsType<RunningMount>(hero.Mount);
		Assert.Equal("110", lion.GetComponent<CompanionCardInfo>().CardId);
		Assert.IsType<RunningMountMover>(lion.GetComponent<RunningCompanionMover>());
		HammerRobotAttack gorilla = UnityEngine.Object.FindObjectsOfType<HammerRobotAttack>().Single();
		Assert.Equal("108", gorilla.GetComponent<CompanionCardInfo>().CardId);

		// When each starts and ends its work in the next 15 s.
		var times = new Dictionary<string, float>();
		Action<string, bool> mark = (what, now) => { if (now && !times.ContainsKey(what)) times[what] = Time.time; };
		LevelJobsTests.RunJumpingGaps(() =>
		{
			mark("dismounted", !hero.IsMounted);
			mark("building", gorilla.CurrentBuilderState == RunningBuilderCompanion.BuilderState.Building);
			mark("built", times.ContainsKey("building") && gorilla.CurrentBuilderState == RunningBuilderCompanion.BuilderState.Idle);
			mark("quake kill", killers.Contains(gorilla));
			mark("shield", hero.Invincible);
			mark("shield down", times.ContainsKey("shield") && !hero.Invincible);
			return false;
		}, 15);
		string timeline = string.Join(", ", times.Select(t => t.Key + " " + (t.Value - mounted)));
		Assert.True(times.Count == 6, timeline);

		// Gorilla: it builds at a spot ahead, and its quake kills an enemy there.
		Assert.True(times["building"] < times["built"] && times["built"] <= times["quake kill"], timeline);
		// Fire Shield: that kill raises the shield, which keeps the hero from harm for its 5 s.
		Assert.True(times["quake kill"] <= times["shield"], timeline);
		Assert.InRange(times["shield down"] - times["shield"], 4.9f, 5.3f);
		// The lion carries the hero for its 12 s.
		Assert.InRange(times["dismounted"] - mounted, 11.9f, 12.2f);
	}

	[Fact]
	public void TheCardsLevelAndTheCardBoostSetHowManyHornetsTheNestThrows()
	{
		Server.Cards["102"] = new PlayerState.Card { Level = 2 };
		Server.EquippedCards = new List<string> { "102" };
		StartWith(ConsumableType.cardBoostConsumable);
		Booster nest = GameHost.Level.BoosterInstances.Single(b => b.BoosterId == "102");
		float start = Time.time;

		// Level 2 and the boost's level more: 3 hornets at level 1, one more each level, thrown on the nest's 5 s timer.
		Assert.Equal(5f, nest.currentAttributes[0]);
		var thrown = new HashSet<DirectHitWeapon>();
		Assert.True(GameHost.RunUntil(() => { thrown.UnionWith(UnityEngine.Object.FindObjectsOfType<DirectHitWeapon>()); return thrown.Count > 0; }, 6));
		Assert.InRange(Time.time - start, 4.9f, 5.2f);
		GameHost.RunUntil(() => { thrown.UnionWith(UnityEngine.Object.FindObjectsOfType<DirectHitWeapon>()); return false; }, 2);
		Assert.Equal(5, thrown.Count);
	}

	[Fact]
	public void TheBossOfLevel2_3SendsTheTurtleOfHisCardOutFromWhereHeRuns()
	{
		// Normal 2-2 cleared: 2-3 is open, and its boss holds the turtle (202) in the boss table.
		Server.LastSucceedStage = new[] { 1, 2, 2 };
		LevelContentTests.StartLevel(0, 1, 2);
		BossEntity boss = GameHost.Level.BossInstance;
		float start = Time.time;

		// On its 10 s timer the turtle drops out of the boss, ahead of the hero, and runs with the boss on his side.
		RunningTurtleCompanion turtle = null;
		Assert.True(LevelJobsTests.RunJumpingGaps(() => (turtle = UnityEngine.Object.FindObjectOfType<RunningTurtleCompanion>()) != null, 20));
		Assert.InRange(Time.time - start, 9.9f, 11f);
		Assert.Equal("202", turtle.GetComponent<CompanionCardInfo>().CardId);
		Assert.Equal(BattleEntity.Side.Enemy, turtle.sidedWith);
		Assert.Same(boss, turtle.EntityFollowed);
		Assert.InRange(turtle.transform.position.x - boss.transform.position.x, 9.5f, 10.5f);
		Assert.True(turtle.transform.position.x < GameHost.Level.Player.transform.position.x);
	}

	[Fact]
	public void StartDashCarriesTheHeroAheadAtTheRunsStartUnderTheJuniorShield()
	{
		BoostablePlayerCharacter hero = StartWith(ConsumableType.dashBoostConsumable, ConsumableType.shieldBoostConsumable);
		Assert.True(GameHost.RunUntil(() => hero.CurrentState == OwnSideRunningBattleEntity.CharacterState.Carried, 3));
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Carrier>(), c => c.IsBeingActive);
		// The junior shield, up from the start, takes the hit.
		hero.TakeDamage(1, null, BattleEntity.DamageSourceType.EnemyDefault);
		Assert.Equal(3, hero.Health);

		// The dash's 100 m from the start; then the hero runs on by himself.
		Assert.True(GameHost.RunUntil(() => hero.CurrentState != OwnSideRunningBattleEntity.CharacterState.Carried, 10));
		Assert.InRange(GameHost.Level.Distance, 100f, 110f);
		Assert.Equal(BattleEntity.EntityVitalityStatus.Alive, hero.VitalityStatus);
	}

	[Fact]
	public void DeathDashCarriesTheDyingHeroOnAndThenHeDiesIntoTheResurrectOffer()
	{
		BoostablePlayerCharacter hero = StartWith(ConsumableType.deathDashBoostConsumable);
		GameHost.Wait(1);
		// A hit he lives through does not call the dash.
		hero.TakeDamage(1, null, BattleEntity.DamageSourceType.EnemyDefault);
		GameHost.Wait(2);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Carrier>(), c => c.IsBeingActive);
		hero.TakeDamage(hero.Health, null, BattleEntity.DamageSourceType.EnemyDefault);
		Assert.True(GameHost.RunUntil(() => hero.CurrentState == OwnSideRunningBattleEntity.CharacterState.Carried, 5));
		Assert.Equal(BattleEntity.EntityVitalityStatus.Zombie, hero.VitalityStatus);
		float from = GameHost.Level.Distance;

		// Let go after the dash's 50 m, he finishes dying: the resurrection is offered.
		Assert.True(GameHost.RunUntil(() => GameHost.Level.resurrectDialog.gameObject.activeSelf, 20));
		Assert.True(GameHost.Level.Distance - from > 49f);
	}
}
