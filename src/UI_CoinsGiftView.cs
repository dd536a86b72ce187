/*
 * SetView stores the callback and the two costs to retry, then shows the offer's price and the
 * missing coin amount. Buy starts the in-app purchase behind a loading screen; ShopCallback hides
 * it and, only on success, shows the rewards, closes the view, refreshes the main menu's gift
 * buttons and hands the stored costs to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin offer. When opened because coins ran short, it shows the missing amount, and after a
/// purchase the caller is told the coin and gem costs it was retrying.
/// </summary>
public class UI_CoinsGiftView : MonoBehaviour
{
    public Text priceText;
    public Text needCoinsText;

    private Action<int, int> successCallback;
    private int coinCost;
    private int gemCost;

    public void SetView(Action<int, int> successCallback, int cost, int coinCost, int gemCost)
    {
        this.successCallback = successCallback;
        this.coinCost = coinCost;
        this.gemCost = gemCost;
        priceText.text = GameDatas.purchases.GetIapPurchaseForType(PurchaseType.coinOffer).PriceString;
        // A cost of zero or less hides the missing-coins text, though the text is still filled in.
        needCoinsText.gameObject.SetActive(cost > 0);
        needCoinsText.text = cost.ToString();
    }

    public void Buy()
    {
        SceneSingletonRequireExisting<Loading>.Instance.ShowLoading();
        Singleton<GameController>.Instance.ServerHandler.DoIap("IapGift", PurchaseType.coinOffer, ShopCallback);
    }

    private void ShopCallback(bool success, List<ResourceContent> rewards, PurchaseType type)
    {
        // The loading screen is hidden first, so a failed purchase leaves the view open with
        // nothing else changed.
        SceneSingletonRequireExisting<Loading>.Instance.HideLoading();
        if (!success)
        {
            return;
        }
        SceneSingleton<UIManage>.Instance.ShowAward(rewards);
        SceneSingleton<UIManage>.Instance.HideCoinsGiftView();
        SceneSingleton<UIManage>.Instance.mainMenuScript.SetGifyBtns();
        if (successCallback != null)
        {
            successCallback(coinCost, gemCost);
        }
    }

    public void CloseView()
    {
        SceneSingleton<UIManage>.Instance.HideCoinsGiftView();
    }
}
