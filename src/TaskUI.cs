/*
 * Rebuilds the whole list whenever the panel is enabled and after every accepted claim. Old
 * entries are destroyed, then visible main tasks are added, then unclaimed daily tasks. Claim
 * sends task/claim with retries. On acceptance it marks the task claimed locally, rebuilds, shows
 * the rewards and raises ClaimSuccessListener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Weldarix.JSON;

/// <summary>
/// The quest panel: the main tasks the player can see now (their prerequisite claimed, not claimed
/// themselves), then today's daily tasks not claimed yet. A completed task is claimed from its entry.
/// </summary>
public class TaskUI : MonoBehaviour
{
    public Transform taskList;
    public TaskEntity taskEntityPrefab;

    public event Action ClaimSuccessListener;

    private readonly List<TaskEntity> entities = new List<TaskEntity>();

    void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        foreach (TaskEntity entity in entities)
        {
            // Destroy takes effect only at the end of the frame, so detaching first drops the old
            // entry from the list's layout at once.
            entity.transform.SetParent(null);
            Destroy(entity.gameObject);
        }
        entities.Clear();
        GameDataTasks tasks = Singleton<GameState>.Instance.TaskManager.Definitions;
        foreach (Task task in tasks.GetAllMainTasks())
        {
            // An empty requiredMainTask means no prerequisite; if GetMainTask finds nothing, the
            // task is shown as well.
            Task required = string.IsNullOrEmpty(task.requiredMainTask) ? null : tasks.GetMainTask(task.requiredMainTask);
            if (task.claimed || (required != null && !required.claimed))
            {
                continue;
            }
            AddEntity(task);
        }
        foreach (Task task in Singleton<GameState>.Instance.TaskManager.DailyTasks)
        {
            if (!task.claimed)
            {
                AddEntity(task);
            }
        }
    }

    private void AddEntity(Task task)
    {
        TaskEntity entity = Instantiate(taskEntityPrefab);
        entity.transform.SetParent(taskList);
        Utility.ResetRectTransform(entity.gameObject);
        entity.gameObject.SetActive(true);
        entity.SetTask(this, task);
        entities.Add(entity);
    }

    public TaskEntity GetTaskEntity(string taskId)
    {
        // Returns the first entry with that id, or null.
        return entities.Find(e => e.TaskId == taskId);
    }

    public TaskEntity GetMainTaskByTaskId(string taskId)
    {
        // Gives null for ids that are not main tasks, even when an entry for that id is listed.
        return Singleton<GameState>.Instance.TaskManager.Definitions.MainTaskContainsTask(taskId) ? GetTaskEntity(taskId) : null;
    }

    public void Claim(Task task)
    {
        GenericRequest request = new GenericRequest("task/claim", "taskId", (JSONValue)task.taskId);
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request, json =>
        {
            if (!NetworkRequestHandler.CheckResponseThenLoadGameState(json, true))
            {
                return;
            }
            // The task is marked before the rebuild, so it drops out of the list and any main task
            // that required it appears.
            task.claimed = true;
            Refresh();
            SceneSingleton<UIManage>.Instance.ShowAward(Utility.LoadResourceContents(json.GetArray("rewards")));
            if (ClaimSuccessListener != null)
            {
                ClaimSuccessListener();
            }
        }, true);
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideTaskInfo();
    }
}
