/*
 * Show fills the texts, keeps the OK action and opens the box through UIManage. The notice helpers
 * translate a key into the common title and OK label. OnOkClicked and hide both clear the action,
 * so it runs at most once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notice dialog with a title, a message and one confirm button; closing it runs nothing.
/// </summary>
public class UI_promptBox : MonoBehaviour
{
    public Text titleText;
    public Text detailText;
    public Text okText;

    private Action okAction;

    public void Show(string title, string detail, string ok, Action onOk)
    {
        titleText.text = title;
        detailText.text = detail;
        okText.text = ok;
        // A second Show replaces an action that has not run yet.
        okAction = onOk;
        SceneSingleton<UIManage>.Instance.ShowPromptBox();
    }

    private void ShowNotice(string detailKey, Action onOk = null)
    {
        Show("UI.Common.Notice".Translate(), detailKey.Translate(), "UI.Common.OK".Translate(), onOk);
    }

    public void OffLine()
    {
        ShowNotice("UI.Prompt.OffLine");
    }

    public void NotHaveBoss()
    {
        ShowNotice("UI.Prompt.NotHaveBoss");
    }

    public void CoinCardDealErrorOfTimes()
    {
        ShowNotice("UI.Prompt.CardDealNoTimes");
    }

    public void WatchADsFailed(Action onOk = null)
    {
        ShowNotice("UI.Prompt.WatchADsFailed", onOk);
    }

    public void OnOkClicked()
    {
        Action action = okAction;
        // hide clears okAction, so the action is saved before the call.
        hide();
        if (action != null)
        {
            action();
        }
    }

    public void hide()
    {
        okAction = null;
        // The action is cleared even when the box is already hidden.
        if (gameObject.activeSelf)
        {
            SceneSingleton<UIManage>.Instance.HidePromptBox();
        }
    }
}
