using System;
using System.IO;
using Xunit;

/// <summary>
/// The run itself through the host: a brand-new player's practice run (G7), and a mission run after its first star (G1).
/// </summary>
public class RunTests : IDisposable
{
	public RunTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "run-tests-" + Guid.NewGuid() + ".json"));
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_NEW_PLAYER", null);
		GameHost.Shutdown();
	}

	[Fact]
	public void FirstLaunchPlaysThePracticeRunWithItsTutorialThenTheMenusFirstTutorial()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_NEW_PLAYER", "1");
		Assert.True(GameHost.Boot());
		Assert.Equal(GameController.GameMode.Exercise, GameController.CurrentGameMode);
		TutorialNotification bubble = SceneSingletonRequireExisting<IngameTutorialManager>.Instance.Notification;
		Assert.True(bubble.gameObject.activeSelf);
		Assert.Equal("Tap to jump!", bubble.text.text);
		Assert.True(GameHost.RunUntil(() => bubble.text.text == "Tap again in the air to double jump!", 3));
		Assert.True(GameHost.RunUntil(() => !bubble.gameObject.activeSelf, 3));

		// The practice run cannot be lost: it runs to the level's end, where the tutorial is stored done.
		Assert.True(GameHost.RunUntil(() => GameHost.Level == null, 20), GameHost.Show());
		Assert.Equal(1, GameHost.Server.State.MetaEvents["IngameTutorialSequence"]);
		Assert.True(GameHost.RunUntil(() => CustomSequenceManager.Instance.IsCustomSequenceActive("TutorialSequenceGetFirstCard"), 5));
		Assert.Contains("[ShowCards]", GameHost.Show());
	}

	[Fact]
	public void AfterContinueOnTheFirstStarADeadHeroIsResurrectedAndRunsOnToTheLastStar()
	{
		Assert.True(GameHost.Boot());
		Assert.Equal("", GameHost.Tap("UI_MainMenu.PveBtnOnClick"));
		GameHost.Wait(2);
		Assert.Equal("", GameHost.Tap("UI_ChooseLevel.OnLevelClicked", "0"));
		Assert.Equal("", GameHost.Tap("UI_CheckpointsReady.BeginGame"));
		Assert.True(GameHost.RunUntil(() => GameHost.Level != null && GameHost.Level.Player != null, 10));
		IngameController level = GameHost.Level;

		Assert.True(LevelJobsTests.RunJumpingGaps(() => UnityEngine.Object.FindObjectOfType<MissionCompletedMenu>() != null, 40));
		Assert.Equal("", GameHost.Tap("MissionCompletedMenu.ContinueClicked"));
		// Left to fall into the gaps, the hero dies; resurrected, he runs on.
		Assert.True(GameHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResurrectDialog>() != null, 30));
		Assert.Equal("", GameHost.Tap("ResurrectDialog.ResurrectButtonClicked"));
		GameHost.Wait(1);
		float distance = level.Distance;
		GameHost.Wait(1);
		Assert.True(level.Distance > distance + 10f);

		// The last star (800 m) ends the run with three stars.
		Assert.True(LevelJobsTests.RunJumpingGaps(() => level.isCalculateFinalScored, 60));
		Assert.True(level.Distance >= 800f);
		Assert.True(GameHost.RunUntil(() => GameHost.Level == null && UnityEngine.Object.FindObjectOfType<UI_ChooseLevel>() != null, 10));
		Assert.Equal(3, GameHost.Server.State.LevelStars["0_0_0"]);
	}
}
