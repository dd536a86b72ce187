using System;
using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// The player's progress on main and daily tasks. Most progress is counted by the server; the few
/// tasks done outside its view (a store comment, setting the PvP defence) are reported from here.
/// </summary>
public class TaskManager
{
    public GameDataTasks Definitions { get; private set; }

    /// <summary>
    /// Today's daily tasks, as the last task list named them.
    /// </summary>
    public List<Task> DailyTasks { get; private set; }

    public TaskManager()
    {
        Definitions = new GameDataTasks();
        DailyTasks = new List<Task>();
    }

    /// <summary>
    /// Fetches the progress of all tasks before the task panel opens.
    /// </summary>
    public void GetMainTask(Action<bool> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("task/list", null), json =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            if (ok)
            {
                foreach (JSONValue entry in json.GetArray("mainTasks"))
                {
                    Definitions.SetMainTaskProgress(entry.Obj.GetString("id"), (int)entry.Obj.GetNumber("progress"), entry.Obj.GetNumber("claimed") != 0);
                }
                DailyTasks.Clear();
                foreach (JSONValue entry in json.GetArray("dailyTasks"))
                {
                    Task task = Definitions.GetDailyTask(entry.Obj.GetString("id"));
                    if (task != null)
                    {
                        task.SetPorgress((int)entry.Obj.GetNumber("progress"), entry.Obj.GetNumber("claimed") != 0);
                        DailyTasks.Add(task);
                    }
                }
            }
            callback(ok);
        }, true);
    }

    public Task HaceCommentTask()
    {
        return FindOpenMainTask(TaskType.unchecked_comment);
    }

    public Task HaveSetPvpDefenseTask()
    {
        return FindOpenMainTask(TaskType.unchecked_pvp_defense_count);
    }

    /// <summary>
    /// Counts one step of a task the client sees done and tells the server.
    /// </summary>
    public void UpdateProgress(Task task, Action<bool> callback = null)
    {
        task.progress++;
        var request = new GenericRequest("task/progress", new List<Pair<string, JSONValue>>
        {
            Pair.Of("taskId", (JSONValue)task.taskId),
            Pair.Of("progress", (JSONValue)task.progress),
        });
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request, json =>
        {
            bool ok = NetworkRequestHandler.CheckResponseThenLoadGameState(json, true);
            if (callback != null)
            {
                callback(ok);
            }
        }, true);
    }

    private Task FindOpenMainTask(TaskType type)
    {
        foreach (Task task in Definitions.GetAllMainTasks())
        {
            if (task.type == type && !task.IsCompleted)
            {
                return task;
            }
        }
        return null;
    }
}
