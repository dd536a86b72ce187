/*
 * Builds the main and daily task dictionaries, keyed by task ID, from the "tasks" asset, then
 * attaches reward rows to tasks that already exist. It also copies nine target strings into
 * GameEventString statics. The JSON loaders only update tasks that are already known; unknown IDs
 * are logged and skipped. LoadNewSettings_main also drops any main task the JSON does not list.
 * GetTaskType turns type strings into TaskType with a fallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Weldarix.JSON;

public class GameDataTasks {

	private Dictionary<string, Task> mainTasksDict;
	private Dictionary<string, Task> dailyTasksDict;

	public GameDataTasks()
	{
		mainTasksDict = new Dictionary<string, Task>();
		dailyTasksDict = new Dictionary<string, Task>();
		GameTaskDefinitions def = ConfigurationLoader.Load<GameTaskDefinitions>("tasks");
		foreach (GameTaskDefinitions.GameMainTaskData data in def.主线任务)
		{
			// Rewards are not set here; the reward loops below create the list when a task
			// receives its first reward row and the list is null.
			Task task = new Task
			{
				icon = data.图标,
				taskId = data.任务ID,
				completeCount = data.任务目标,
				localizationNameKey = data.名字翻译,
				localizationDescriptionKey = data.描述翻译,
				type = data.任务类型,
				requiredMainTask = data.前置任务ID,
				target = data.Target,
			};
			// A repeated 任务ID replaces the earlier task.
			mainTasksDict[data.任务ID] = task;
		}

		foreach (GameTaskDefinitions.GameDailyTaskData data in def.每日任务)
		{
			Task task = new Task
			{
				icon = data.图标,
				taskId = data.任务ID,
				completeCount = data.任务目标,
				localizationNameKey = data.名字翻译,
				localizationDescriptionKey = data.描述翻译,
				type = data.任务类型,
				target = data.Target
            };
			// Daily tasks never get requiredMainTask; only main tasks carry a prerequisite.
			dailyTasksDict[data.任务ID] = task;
		}

		foreach (GameTaskDefinitions.GameTaskRewardData data in def.主线任务奖励)
		{
			ResourceContent content = new ResourceContent(data.奖励类型, data.奖励ID, data.奖励数量);
			// Reward rows whose 任务ID matches no main task are dropped, so this loop depends on the
			// task dictionary being filled first.
			if (mainTasksDict.ContainsKey(data.任务ID))
			{
				Task targetTask = mainTasksDict[data.任务ID];
				if (targetTask.rewards == null)
				{
					targetTask.rewards = new List<ResourceContent>();
				}
				targetTask.rewards.Add(content);
			}
		}

		foreach (GameTaskDefinitions.GameTaskRewardData data in def.每日任务奖励)
		{
			ResourceContent content = new ResourceContent(data.奖励类型, data.奖励ID, data.奖励数量);
			if (dailyTasksDict.ContainsKey(data.任务ID))
			{
				Task targetTask = dailyTasksDict[data.任务ID];
				if (targetTask.rewards == null)
				{
					targetTask.rewards = new List<ResourceContent>();
				}
				targetTask.rewards.Add(content);
			}
		}

		// Static fields, so every construction overwrites these shared values for all users of
		// GameEventString.
		GameEventString.GorillaShake = def.猩猩制造地震;
		GameEventString.GreedyLionEat = def.骑狮子吃掉敌人;
		GameEventString.WitchSheep = def.女巫变羊;
		GameEventString.YetiFreeze = def.雪人冰冻敌人;
		GameEventString.BuffaloBeat = def.骑野牛撞飞敌人;
		GameEventString.HornetAttack = def.马蜂攻击敌人;
		GameEventString.TornadoAttack = def.发动龙卷风;
		GameEventString.CatFillGap = def.喵仙人填平道路;
		GameEventString.SpiderNetHitBoss = def.蜘蛛网BOSS;
	}

	public IEnumerable<Task> GetAllMainTasks()
	{
		return mainTasksDict.Values;
	}

	public bool MainTaskContainsTask(string id)
	{
		return mainTasksDict.ContainsKey(id);
	}

	public void SetMainTaskProgress(string id, int progress, bool claimed)
	{
		if (!mainTasksDict.ContainsKey(id))
		{
			return;
		}
		// An unknown ID is ignored silently.
		mainTasksDict[id].SetPorgress(progress, claimed);
	}

	public Task GetMainTask(string id)
	{
		return mainTasksDict.ContainsKey(id) ? mainTasksDict[id] : null;
	}

	public Task GetDailyTask(string id)
	{
		return dailyTasksDict.ContainsKey(id) ? dailyTasksDict[id] : null;
	}

	public void LoadNewSettings_main(JSONArray mainTasksArray)
	{
		// The IDs seen in the array are recorded as it is read. Any task with no "target" key gets
		// an empty target, and rewards are replaced rather than merged. After the loop, every main
		// task the array did not list is removed: if the asset had A, B and C and the JSON lists A
		// and C, only A and C remain. The IDs to remove are collected first because removing from
		// a Dictionary while enumerating it throws.
		if (mainTasksArray == null)
		{			return;		}		HashSet<string> allProcessedTasks = new HashSet<string>();		for (int i = 0; i < mainTasksArray.Length; i++)		{			JSONObject task = mainTasksArray[i].Obj;			string id = task.GetString("id");			if (!mainTasksDict.ContainsKey(id))			{				Logger.Warning("not contains main task of ID:" + id);				continue;			}			allProcessedTasks.Add(id);			string target = string.Empty;			if (task.ContainsKey("target"))			{				target = task.GetString("target");			}			TaskType type = GetTaskType(task.GetString("type"));			int count = (int)task.GetNumber("goal");			List<ResourceContent> contents = Utility.LoadResourceContents(task.GetArray("rewards"));			mainTasksDict[id].type = type;			mainTasksDict[id].completeCount = count;			mainTasksDict[id].rewards = contents;			mainTasksDict[id].target = target;

			// Only overwritten when "preTask" is present; otherwise the prerequisite already
			// loaded is kept.
			if (task.ContainsKey("preTask"))
			{
				string preMainTaskId = task.GetString("preTask");
				mainTasksDict[id].requiredMainTask = preMainTaskId;
			}

		}		List<string> toRemoveIds = new List<string>();		foreach (string key in mainTasksDict.Keys)		{			if (!allProcessedTasks.Contains(key))			{				toRemoveIds.Add(key);			}		}		foreach (string toRemoveId in toRemoveIds)		{			mainTasksDict.Remove(toRemoveId);		}	}

	/// <summary>
	/// Same field updates as the main loader, but nothing is removed, so daily tasks absent from
	/// the JSON keep their asset values.
	/// </summary>
	public void LoadNewSettings_daily(JSONArray dailyArray)
	{
		if (dailyArray == null)
		{
			return;
		}
		for (int i = 0; i < dailyArray.Length; i++)
		{
			JSONObject task = dailyArray[i].Obj;
			string id = task.GetString("id");
			if (!dailyTasksDict.ContainsKey(id))
			{
				Logger.Warning("not contains daily task of ID:" + id);
				continue;
			}
			// Reset to empty when the JSON omits "target", even if the asset supplied one.
			string target = string.Empty;
			if (task.ContainsKey("target"))
			{
				target = task.GetString("target");
			}
			TaskType type = GetTaskType(task.GetString("type"));
			int count = (int)task.GetNumber("goal");
			List<ResourceContent> contents = Utility.LoadResourceContents(task.GetArray("rewards"));
			dailyTasksDict[id].type = type;
			dailyTasksDict[id].completeCount = count;
			dailyTasksDict[id].rewards = contents;
			dailyTasksDict[id].target = target;
		}
	}

	/// <summary>
	/// When the string fails to parse, soldier_kill_count is returned, not the pve_success value
	/// passed to StringToEnum.
	/// </summary>
	public TaskType GetTaskType(string typeString)
	{
		bool success;		TaskType type = UtilityFunctions.StringToEnum(typeString, out success, TaskType.pve_success, true);		if (success)		{			return type;		}		return TaskType.soldier_kill_count;	}



}
