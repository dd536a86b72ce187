/*
 * Shows the rewards of one mission chest and opens the chest on request. Init stores the box
 * position, the id and whether opening is allowed. InitView then sets the title and one reward row
 * per reward, reusing, adding or removing child rows to match the count. OpenBox hands the id and
 * index to the mission chest state, and its callback closes the view and shows either the awards
 * or an offline prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetRewardsView : MonoBehaviour
{
    private int boxIndex;
    private int boxId;
    private bool allowOpen;

    public Translatable title;
    public Button closeBtn;
    public Button receiveBtn;
    public Transform rewardPanel;
    public GameObject rewardEntity;
    public UI_ChooseLevel chooselevel;

    public void Init(int boxIndex, int boxId, bool allowOpen)
    {
        this.boxIndex = boxIndex;
        this.boxId = boxId;
        this.allowOpen = allowOpen;
        gameObject.SetActive(true);
        InitView();
    }

    private void InitView()
    {
        receiveBtn.interactable = allowOpen;
        // The title number is three per box position: index 0 shows 3 and index 2 shows 9.
        var desc = Translatable.GetTranslationWithParameter("Reward.passCheckpointRewards.title",
            ((boxIndex + 1) * 3),
            false);
        title.SetText(desc, false);

        var completeBoxDef = CompleteBoxDefinitions.GetCompleteBoxDefinition(boxId);
        // An unknown box id hides the view, with the title already set.
        if (completeBoxDef == null)
        {
            gameObject.SetActive(false);
            return;
        }

        if (rewardPanel.childCount <= completeBoxDef.rewards.Count)
        {
            for (int i = 0; i < completeBoxDef.rewards.Count; i++)
            {
                var reward = completeBoxDef.rewards[i];
                GameObject entity;
                // Rows past the current child count are instantiated, and earlier ones are reused.
                if (i > rewardPanel.childCount - 1)
                {
                    entity = Instantiate(rewardEntity);
                    entity.transform.SetParent(rewardPanel);
                    entity.transform.localScale = Vector3.one;
                    entity.transform.localPosition = Vector3.zero;
                }
                else
                    entity = rewardPanel.GetChild(i).gameObject;

                // Only the first Text under a row is set, to X followed by the amount, for example
                // X50.
                var amount = entity.GetComponentInChildren<Text>();
                amount.text = "X" + reward.amount.ToString();
                entity.SetActive(true);
            }
        }
        else
        {
            // When there are more children than rewards, the first children are destroyed until
            // the counts match, then the first pass sets the amounts. SetParent(null) drops the
            // child from childCount at once, since Destroy only runs at frame end and the loop
            // would never stop.
            while (rewardPanel.childCount > completeBoxDef.rewards.Count)
            {
                var child = rewardPanel.GetChild(0);
                child.SetParent(null);
                Destroy(child.gameObject);
            }
            InitView();
        }
    }

    public void CloseRewardsView()
    {
        gameObject.SetActive(false);
    }

    public void OpenBox()
    {
        // Disabled before the request so a second tap cannot start another open.
        receiveBtn.interactable = false;
        Singleton<GameState>.Instance.MissionChests.OpenBox(boxId, boxIndex, openBoxCallback);
    }

    private void openBoxCallback(int error)
    {
        SceneSingletonRequireExisting<Loading>.Instance.HideLoading();
        CloseRewardsView();
        // Error 0 shows the chest's award list and 1 shows the offline prompt; any other code only
        // closes the view.
        if (error == 0)
        {
            SceneSingleton<UIManage>.Instance.ShowAward(Singleton<GameState>.Instance.MissionChests.award, null);
        }
        else if (error == 1)
        {
            SceneSingleton<UIManage>.Instance.OpenPromptBoxOffLine();
        }
    }

}
