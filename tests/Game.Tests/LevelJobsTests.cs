using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Weldarix.Server;
using Xunit;

/// <summary>
/// The level's jobs besides the run itself (G2-G6), each in the first level started from the menu through the host.
/// </summary>
public class LevelJobsTests : IDisposable
{
	public LevelJobsTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "level-jobs-tests-" + Guid.NewGuid() + ".json"));
		Assert.True(GameHost.Boot());
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
	}

	public void Dispose()
	{
		GameHost.Shutdown();
	}

	/// <summary>Starts the first level with only these cards equipped: the level start's reply brings the server's state.</summary>
	static BoostablePlayerCharacter StartLevel(params string[] cards)
	{
		foreach (string id in cards)
		{
			GameHost.Server.State.Cards[id] = new PlayerState.Card();
		}
		GameHost.Server.State.EquippedCards = cards.ToList();
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", "0"));
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10), string.Join("\n", TestLoop.Errors) + GameHost.Show());
		return GameHost.Level.Player;
	}

	/// <summary>Where the nearest gap ahead of x begins (the level runs toward -x), or null when the ground laid is unbroken.</summary>
	internal static float? NextGap(float x)
	{
		int layer = LayerMask.NameToLayer("GroundLayer");
		List<Transform> ground = UnityEngine.Object.FindObjectsOfType<BoxCollider>().Where(c => c.gameObject.layer == layer).Select(c => c.transform).ToList();
		IEnumerable<float> gaps = ground.Select(t => t.position.x - t.localScale.x / 2f).Where(edge => edge < x + 0.5f
			&& !ground.Any(t => Mathf.Abs(t.position.x - (edge - 0.1f)) < t.localScale.x / 2f) && ground.Any(t => t.position.x + t.localScale.x / 2f < edge));
		return gaps.Any() ? gaps.Max() : (float?)null;
	}

	/// <summary>Runs until the condition holds (at most maxSeconds), tapping to jump just before each gap as a player would.</summary>
	internal static bool RunJumpingGaps(Func<bool> until, float maxSeconds)
	{
		BoostablePlayerCharacter hero = GameHost.Level.Player;
		float end = Time.realtimeSinceStartup + maxSeconds;
		while (!until() && Time.realtimeSinceStartup < end)
		{
			float? gap = NextGap(hero.transform.position.x);
			if (hero.IsGrounded && gap.HasValue && hero.transform.position.x - gap.Value < 1.2f)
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
	public void PickupAddsToScoreAndFillsFeverWhichRunsGaplessAndEnds()
	{
		StartLevel();
		IngameController level = GameHost.Level;
		FeverController fever = SceneSingleton<FeverController>.Instance;
		var changes = new List<bool>();
		fever.OnFeverStateChangeListeners += active => changes.Add(active);
		fever.SetCurrentlyNeededForFever(1);

		Assert.True(GameHost.RunUntil(() => level.GetCollected(IngameCollectables.Diamond) == 1, 5));
		Assert.Equal(1f, level.Score - level.Distance, 3);
		Assert.True(fever.IsFeverActive);

		// The carrier flies the hero into the fever area: unbroken ground full of pickups, closed by the fever end.
		Assert.True(GameHost.RunUntil(() => changes.Count == 1, 10));
		Assert.Null(NextGap(level.Player.transform.position.x));
		Assert.True(GameHost.RunUntil(() => changes.Count == 2, 20));
		Assert.Equal(new[] { true, false }, changes);
		Assert.True(level.GetCollected(IngameCollectables.Diamond) > 3);
		Assert.False(fever.IsFeverActive);
		Assert.Equal(120f, fever.CurrentlyNeededForFever);
		Assert.NotNull(NextGap(level.Player.transform.position.x));
	}

	[Fact]
	public void GliderHoldsTheFallWhilePressed()
	{
		BoostablePlayerCharacter hero = StartLevel();
		GameHost.Press();
		Assert.True(GameHost.RunUntil(() => hero.GetForce().y < 0f, 1));
		GameHost.Frames(4);
		Wings wings = hero.GetComponentInChildren<Wings>(true);
		Assert.True(wings.gameObject.activeSelf);
		float y = hero.transform.position.y;
		GameHost.Wait(0.5f);
		// The glider's attributes[1]: a fall of 4 m/s.
		Assert.Equal(-4f, hero.GetForce().y);
		Assert.Equal(y - 2f, hero.transform.position.y, 1);

		GameHost.Release();
		GameHost.Frames(2);
		Assert.False(wings.gameObject.activeSelf);
		Assert.True(hero.GetForce().y < -4f);
	}

	[Fact]
	public void BuffaloCardIsRiddenOverAGapForItsMountTime()
	{
		BoostablePlayerCharacter hero = StartLevel("103");
		Assert.True(GameHost.RunUntil(() => hero.IsMounted, 3));
		float mounted = Time.time;
		RunningMount buffalo = Assert.IsType<RunningMount>(hero.Mount);
		Assert.Equal("103", buffalo.GetComponent<CompanionCardInfo>().CardId);

		// A tap makes the buffalo jump: it carries the hero over the gap.
		float gap = NextGap(hero.transform.position.x).Value;
		Assert.True(RunJumpingGaps(() => hero.transform.position.x < gap - 8f, 5));
		Assert.True(hero.IsMounted);
		Assert.Equal(3, hero.Health);
		Assert.Equal(buffalo.transform.position.y + 1.5f, hero.transform.position.y, 2);

		// Its first attribute (10) is the ride's length; then the hero runs on by himself.
		Assert.True(RunJumpingGaps(() => !hero.IsMounted, 12));
		Assert.InRange(Time.time - mounted, 9.9f, 10.2f);
		GameHost.Wait(1);
		Assert.Equal(BattleEntity.EntityVitalityStatus.Alive, hero.VitalityStatus);
		Assert.NotEqual(OwnSideRunningBattleEntity.CharacterState.Carried, hero.CurrentState);
	}

	[Fact]
	public void StompedEnemyDiesAndCountsInTheComboAndAnUnstompedOneHurts()
	{
		BoostablePlayerCharacter hero = StartLevel();
		IngameController level = GameHost.Level;
		ComboController combo = UnityEngine.Object.FindObjectOfType<ComboController>();
		// The only enemy laid yet; a jump 7.6 m before it comes down on its head.
		ActiveBattleEntity enemy = UnityEngine.Object.FindObjectOfType<ActiveBattleEntity>();
		Assert.True(RunJumpingGaps(() => hero.transform.position.x < enemy.transform.position.x + 7.6f, 10));
		GameHost.Press();
		GameHost.Release();

		Assert.True(GameHost.RunUntil(() => combo.Count == 1, 2));
		Assert.Contains("comboNumberObj: 1", GameHost.Show());
		Assert.True(GameHost.RunUntil(() => level.GetCollected(IngameCollectables.Enemy) == enemy.scoreFromDestroying, 3));
		Assert.Equal(3, hero.Health);

		// The next enemy is run into: it hurts the hero and lives on.
		Assert.True(RunJumpingGaps(() => hero.Health < 3, 10));
		Assert.Equal(2, hero.Health);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<ActiveBattleEntity>(), e => Mathf.Abs(e.transform.position.x - hero.transform.position.x) < 2f && e.VitalityStatus == BattleEntity.EntityVitalityStatus.Alive);
	}

	[Fact]
	public void ACannonThatFiredFiresAgainWhenTakenFromThePool()
	{
		BoostablePlayerCharacter hero = StartLevel();
		WorldGenerator world = UnityEngine.Object.FindObjectOfType<WorldGenerator>();
		Cannon prototype = (Cannon)Array.Find(world.enemyPrototypes, p => p.name == "Cannon");
		Cannon first = null;
		for (int shot = 0; shot < 2; shot++)
		{
			// Laid ahead of the hero as the level lays it; the second time the pool gives back the first.
			Cannon cannon = ObjectPool.Get(prototype);
			cannon.transform.position = new Vector3(hero.transform.position.x - 6f, world.groundHeight, 0f) + prototype.transform.localPosition;
			cannon.WakeUp(world.cannonBuilder);
			first = first ?? cannon;
			Assert.Same(first, cannon);
			Assert.True(RunJumpingGaps(() => hero.CurrentState == OwnSideRunningBattleEntity.CharacterState.Carried, 3), "shot " + shot);
			Assert.True(RunJumpingGaps(() => !cannon.gameObject.activeSelf, 10));
		}
	}

	[Fact]
	public void FatChickenRisesAboveTheHeroAndLeavesWithItsCard()
	{
		StartLevel("101");
		FatChickenCompanion chicken = UnityEngine.Object.FindObjectOfType<FatChickenCompanion>();
		Transform target = GameHost.Level.playerTarget.targetTransform;
		Assert.True(RunJumpingGaps(() => chicken.DoingFlightSequence, 5));
		// Its riseUpHeight (10) above the player target, at the top of the rise.
		float top = float.MinValue, above = 0f;
		RunJumpingGaps(() =>
		{
			if (chicken.transform.position.y > top) { top = chicken.transform.position.y; above = top - target.position.y; }
			return !chicken.DoingFlightSequence;
		}, 8);
		Assert.InRange(above, 9.5f, 10.5f);

		// The card's booster ends: the chicken goes, whole.
		Booster booster = GameHost.Level.BoosterInstances.Single(b => b.BoosterId == "101");
		booster.Deactivate();
		GameHost.Frames(1);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<FatChickenCompanionMover>());
	}

	[Fact]
	public void AHouseWithAnEmptyParticleSlotDiesAndScores()
	{
		BoostablePlayerCharacter hero = StartLevel();
		WorldGenerator world = UnityEngine.Object.FindObjectOfType<WorldGenerator>();
		Respawnable prototype = (Respawnable)Array.Find(world.enemyPrototypes, p => p.name == "House");
		ExplodingBattleEntity house = (ExplodingBattleEntity)SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(prototype, hero.transform.position + 20f * Vector3.left);
		house.destructionParticles = new ParticleSystem[1];
		house.TakeDamage(1, hero, BattleEntity.DamageSourceType.EnemyDefault);
		Assert.True(GameHost.RunUntil(() => house.VitalityStatus == BattleEntity.EntityVitalityStatus.Dead, 3));
		Assert.Equal(house.scoreFromDestroying, GameHost.Level.GetCollected(IngameCollectables.Destruction));
	}
}
