/*
 * Shows the offer's store price and, every frame, the time left until ChildrensDayGiftEndTime.
 * Buying shows the loading screen, runs DoIap under the IapGift category, and on success shows
 * rewards, hides the view and updates the main menu's button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The children's day offer (the second offer bundle) with the time left until the event ends.
/// </summary>
public class UI_ChildrenDayGiftView : MonoBehaviour
{
    public Text priceText;
    public Text countdownText;

    public void SetView()
    {
        // PriceString is filled in by the store listener once the store initializes.
        priceText.text = GameDatas.purchases.GetIapPurchaseForType(PurchaseType.offerBundle2).PriceString;
        // Called directly so the countdown is filled before the first frame.
        Update();
    }

    void Update()
    {
        TimeSpan left = Singleton<GameState>.Instance.ChildrensDayGiftEndTime - Singleton<TimeManager>.Instance.GetCurrentTime();
        if (left.TotalSeconds < 0)
        {
            // After the end time the countdown stays at 00:00:00.
            left = TimeSpan.Zero;
        }
        // Hours come from TotalHours, so 1 day 3 h 5 min 9 s shows as 27:05:09.
        countdownText.text = ((int)left.TotalHours).ToString("D2") + ":" + left.Minutes.ToString("D2") + ":" + left.Seconds.ToString("D2");
    }

    public void Buy()
    {
        SceneSingletonRequireExisting<Loading>.Instance.ShowLoading();
        Singleton<GameController>.Instance.ServerHandler.DoIap("IapGift", PurchaseType.offerBundle2, ShopCallback);
    }

    private void ShopCallback(bool success, List<ResourceContent> rewards, PurchaseType type)
    {
        // The loading screen is hidden on failure too.
        SceneSingletonRequireExisting<Loading>.Instance.HideLoading();
        if (!success)
        {
            return;
        }
        SceneSingleton<UIManage>.Instance.ShowAward(rewards);
        SceneSingleton<UIManage>.Instance.HideChildrenDayGiftView();
        SceneSingleton<UIManage>.Instance.mainMenuScript.SetChildrenDayBtn();
    }

    public void CloseView()
    {
        SceneSingleton<UIManage>.Instance.HideChildrenDayGiftView();
    }
}
