/*
 * Shows the daily gift panel's ad reward list and runs the watch-ad flow. OnEnable rebuilds the
 * list from the rewards tied to the current adGiftID. A confirmed ad view leads to
 * GetAddDailyGift, whose callback closes the panel and shows the awarded items.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_DailyGift : MonoBehaviour
{
    public GameObject board;
    public GameObject newgift;
    public Transform adGiftList;
    public Transform depot;
    List<ResourceContent> addgifts = new List<ResourceContent>();

    void OnEnable()
    {
        SetAddDailyGift();
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideDailyGidtView();
    }

    private void SetAddDailyGift()
    {
        // Existing slots are parked in the depot first, so the list shows only the current
        // rewards.
        ListToDeport(adGiftList);
        addgifts.Clear();
        addgifts = GameDatas.dailyGifts.GetADsRewards(Singleton<GameState>.Instance.dailyGiftHandle.adGiftID);
        int count = addgifts.Count;
        for (int i = 0; i < count; i++)
        {
            int amount = (int)addgifts[i].amount;
            string id = addgifts[i].id;
            ResourceType type = addgifts[i].type;
            Transform temp;
            // Slot objects are pooled: an empty depot creates a new one, otherwise the first
            // parked child is reused. Reparenting that child moves it out of the depot for the
            // next iteration.
            if (depot.childCount == 0)
            {
                temp = Instantiate(newgift).transform;
            }
            else
            {
                temp = depot.GetChild(0);
            }
            temp.gameObject.SetActive(true);
            temp.SetParent(adGiftList);
            Utility.ResetRectTransform(temp.gameObject);
            temp.GetComponent<Gift>().SetInfo(type, id, amount);
        }
    }
    public void WatchVedio(bool isWatch)
    {
        if (isWatch)
        {
            OnWatchAdClicked();
        }
        else
        {
            Close();
            SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("gift_cancel_ads");
        }
    }
    public void OnWatchAdClicked()
    {
        Singleton<GameController>.Instance.ADHandler.ShowRewardedAd(WatchAdCallback);
    }

    private void WatchAdCallback(bool adWatched)
    {
        if (adWatched)
        {
            Singleton<GameState>.Instance.dailyGiftHandle.GetAddDailyGift(GetAddGift);
        }
        else
        {
            SceneSingleton<UIManage>.Instance.promptBoxScript.WatchADsFailed();
        }
    }

    protected void GetAddGift(bool success)
    {
        if (!success)
        {
            // A failed claim opens the offline prompt and keeps the panel open.
            SceneSingleton<UIManage>.Instance.OpenPromptBoxOffLine();
            return;
        }
        Close();
        SceneSingleton<UIManage>.Instance.ShowAward(Singleton<GameState>.Instance.dailyGiftHandle.addRewardData);
    }

    public void ListToDeport(Transform list)
    {
        int count = list.childCount;
        for (int i = count - 1; i >= 0; i--)
        {
            // Each move removes child 0 from the list, so taking index 0 on every pass drains it;
            // the loop counter only sets how many passes run.
            list.GetChild(0).gameObject.SetActive(false);
            list.GetChild(0).SetParent(depot);
        }
    }
}
