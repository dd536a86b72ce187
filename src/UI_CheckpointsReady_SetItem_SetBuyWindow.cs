/*
 * SetInfo must run before OnBuyClicked, since it maps the consumable to its purchase type and
 * fills name, description and non-IAP cost. Buying goes through the shopping cart; success closes
 * the window and shows the rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buy window for one run consumable; each consumable is sold under the purchase type of the
/// same name.
/// </summary>
public class UI_CheckpointsReady_SetItem_SetBuyWindow : MonoBehaviour
{
    public Text nameText;
    public Text descText;
    public Text priceText;

    private PurchaseType purchaseType;

    public void SetInfo(ConsumableType type)
    {
        // Enum.Parse throws when no purchase type carries the consumable's name.
        purchaseType = (PurchaseType)Enum.Parse(typeof(PurchaseType), type.ToString());
        nameText.text = ("UI.Consumable." + type).Translate();
        descText.text = ("UI.Consumable." + type + ".Desc").Translate();
        priceText.text = GameDatas.purchases.GetNonIapPurchaseForType(purchaseType).cost.ToString();
    }

    public void OnBuyClicked()
    {
        Singleton<GameState>.Instance.ShoppingCart.BuyNonIapItems(purchaseType, BuyCallback);
    }

    private void BuyCallback(bool success, List<ResourceContent> rewards)
    {
        if (!success)
        {
            // A failed purchase leaves the window open.
            return;
        }
        Close();
        SceneSingleton<UIManage>.Instance.ShowAward(rewards);
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideConsumablesShop();
    }
}
