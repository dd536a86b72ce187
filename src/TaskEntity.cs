using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One task of the quest panel: name, description, progress and the claim button, which works
/// once the task is completed.
/// </summary>
public class TaskEntity : MonoBehaviour
{
    public Text nameText;
    public Text descText;
    public Text progressText;
    public Button claimButton;

    private TaskUI owner;
    private Task task;

    public string TaskId
    {
        get { return task.taskId; }
    }

    public void SetTask(TaskUI taskUI, Task shownTask)
    {
        owner = taskUI;
        task = shownTask;
        nameText.text = task.localizationNameKey.Translate();
        descText.text = task.localizationDescriptionKey.Translate();
        progressText.text = Mathf.Min(task.progress, task.completeCount) + "/" + task.completeCount;
        claimButton.interactable = task.IsCompleted;
    }

    public void OnButtonClicked()
    {
        if (task.IsCompleted && !task.claimed)
        {
            owner.Claim(task);
        }
    }
}
