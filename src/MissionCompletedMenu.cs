using UnityEngine;

/// <summary>
/// Shown when the mission is completed during the run: the player ends the level with the balance
/// or runs on.
/// </summary>
public class MissionCompletedMenu : MonoBehaviour
{
    protected void OnEnable()
    {
        SceneSingletonRequireExisting<IngameController>.Instance.SetPaused(true);
    }

    public void ContinueClicked()
    {
        gameObject.SetActive(false);
        SceneSingletonRequireExisting<IngameController>.Instance.SetPaused(false);
    }

    public void FinishClicked()
    {
        gameObject.SetActive(false);
        SceneSingletonRequireExisting<IngameController>.Instance.SetPaused(false);
        SceneSingletonRequireExisting<IngameController>.Instance.EndRun();
    }
}
