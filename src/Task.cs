using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One main or daily task: its goal from the tasks table (or the server's settings) and the
/// player's progress on it.
/// </summary>
public class Task
{
    public string taskId;
    public Sprite icon;
    public TaskType type;
    public string target;
    public int completeCount;
    public string localizationNameKey;
    public string localizationDescriptionKey;
    public string requiredMainTask;
    public List<ResourceContent> rewards;

    public int progress;
    public bool claimed;

    public bool IsCompleted
    {
        get { return progress >= completeCount; }
    }

    public void SetPorgress(int progress, bool claimed)
    {
        this.progress = progress;
        this.claimed = claimed;
    }
}
