/*
 * Shows the achievements AchievementManager already holds and rebuilds the rows each time the
 * panel is enabled. Tapping a completed, unclaimed row sends a claim, and a successful claim
 * rebuilds the rows and shows the rewards through UIManage.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The achievement panel: each achievement with its progress; a completed one is claimed by tapping
/// it.
/// </summary>
public class AchievementList : MonoBehaviour
{
    public Transform achievementList;
    public Button entryPrefab;

    void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        // Old rows are destroyed before the new ones are added. Destroy takes effect at the end of
        // the frame, so the count read at the start stays valid through the loop.
        for (int i = achievementList.childCount - 1; i >= 0; i--)
        {
            Destroy(achievementList.GetChild(i).gameObject);
        }
        foreach (Task achievement in AchievementManager.Instance.Achievements)
        {
            Task shown = achievement;
            Button entry = Instantiate(entryPrefab);
            entry.transform.SetParent(achievementList);
            Utility.ResetRectTransform(entry.gameObject);
            // The progress shown is capped at the goal, so progress 12 against a goal of 10 reads
            // "10/10". A claimed achievement shows the claimed text instead of numbers.
            entry.GetComponentInChildren<Text>().text = achievement.localizationNameKey.Translate() + "  "
                + (achievement.claimed ? "UI.Common.Claimed".Translate() : Mathf.Min(achievement.progress, achievement.completeCount) + "/" + achievement.completeCount);
            // A row is clickable only when its achievement is completed and not yet claimed.
            entry.interactable = achievement.IsCompleted && !achievement.claimed;
            entry.onClick.AddListener(() => OnClaimClicked(shown));
            entry.gameObject.SetActive(true);
        }
    }

    private void OnClaimClicked(Task achievement)
    {
        AchievementManager.Instance.ClaimAchievement(achievement, (success, rewards) =>
        {
            if (!success)
            {
                return;
            }
            // ClaimAchievement sets claimed before it calls back, so the rebuilt row already shows
            // as claimed; on failure the list is left as it was.
            Refresh();
            SceneSingleton<UIManage>.Instance.ShowAward(rewards);
        });
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideAchievement();
    }
}
