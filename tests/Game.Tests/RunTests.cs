using System;
using System.IO;
using Xunit;

/// <summary>
/// The run itself through the host: a brand-new player's practice run (G7).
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
		Assert.Equal(WorldType.Tutorial, GameInitializer.currentWorldType);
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
}
