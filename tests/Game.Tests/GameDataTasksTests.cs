/*
 * Reads the bundled task table, then loads a server main list with one id the table has and one it
 * lacks; afterwards only the known task is listed.
 */
using System.Linq;
using UnityEngine;
using Weldarix.JSON;
using Xunit;

/// <summary>
/// The task table from src/Resources/tasks.json, then the server's main-task list over it.
/// </summary>
public class GameDataTasksTests
{
	public GameDataTasksTests()
	{
		TestLoop.Reset();
	}

	[Fact]
	public void TableLoadsAndServerMainListReplacesIt()
	{
		var tasks = new GameDataTasks();

		Assert.Equal(new[] { "1-1", "1-2", "1-3" }, tasks.GetAllMainTasks().Select(t => t.taskId).OrderBy(id => id));
		Task second = tasks.GetMainTask("1-2");
		Assert.Equal(TaskType.cards_owned, second.type);
		Assert.Equal("1-1", second.requiredMainTask);
		Assert.Equal(new[] { ResourceType.COINS, ResourceType.GEMS }, second.rewards.Select(r => r.type));
		Assert.Equal(TaskType.soldier_kill_count, tasks.GetDailyTask("daily_2").type);

		JSONArray server = JSONObject.Parse(@"{""main"": [
			{""id"": ""1-2"", ""type"": ""pve_stars_count"", ""goal"": 9, ""target"": ""stars"",
			 ""rewards"": [{""type"": ""GEMS"", ""id"": """", ""amount"": 7}]},
			{""id"": ""main_9"", ""type"": ""pve_success"", ""goal"": 1, ""rewards"": []}]}").GetArray("main");
		tasks.LoadNewSettings_main(server);

		Assert.Equal(new[] { "1-2" }, tasks.GetAllMainTasks().Select(t => t.taskId));
		// second was taken before the load, so these checks show the server values are written
		// into the same Task object; requiredMainTask, absent from the server entry, keeps the
		// table's value.
		Assert.Equal(TaskType.pve_stars_count, second.type);
		Assert.Equal(9, second.completeCount);
		Assert.Equal("stars", second.target);
		Assert.Equal("1-1", second.requiredMainTask);
		Assert.Equal(7, second.rewards.Single(r => r.type == ResourceType.GEMS).amount);
		// Loading the main list leaves the daily table as it was.
		Assert.NotNull(tasks.GetDailyTask("daily_1"));
	}
}
