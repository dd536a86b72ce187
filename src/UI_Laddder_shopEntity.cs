/*
 * Shows one purchasable shop item and buys it. Init, called by the shop with a purchase type and a
 * description callback, looks up the item's non-IAP definition and fills cost, icon and amount
 * from its first content. OnBuyClicked charges the wallet and, inside the charge delegate, hands
 * the purchase to the shopping cart according to currency. BuyCallback then refreshes the shop
 * balance and shows what was received.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Laddder_shopEntity : MonoBehaviour
{
    public Text costText;
    public Text amountText;
    public Image itemIconImage;

    PurchaseType purchaseType;

    Action<PurchaseType> OpenDescMsg;
    public void Init(PurchaseType type, Action<PurchaseType> openDescMsg)
    {
        purchaseType = type;
        OpenDescMsg = openDescMsg;

        NonIapPurchaseData def = GameDatas.purchases.GetNonIapPurchaseForType(type);
        // For any other currency the type and callback are still stored, but an error is logged
        // and nothing in the view is set or activated.
        if (def.currency != Wallet.Currency.POINTS && def.currency != Wallet.Currency.CHAMPIONSHIPS)
        {
            Logger.Error("ILLEAGLE ITEM OF TYPE : " + type.ToString());
            return;
        }
        costText.text = def.cost.ToString();

        // With no contents the icon is cleared, but amountText keeps whatever value it had before.
        if (def.contents == null || def.contents.Count < 1)
        {
            itemIconImage.sprite = null;
            gameObject.SetActive(true);
            return;
        }
        ResourceContent content = def.contents[0];
        // Boss fragments pick their sprite by content id; every other kind picks one by resource
        // type only.
        if (content.type == ResourceType.BOSS_FRAGS)
        {
            itemIconImage.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetBossFragSprite(content.id);
        }
        else
        {
            itemIconImage.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetResourceSpriteInPVP(content.type);
        }
        amountText.text = content.amount.ToString();
        gameObject.SetActive(true);
    }

    public void OnBuyClicked()
    {
        NonIapPurchaseData purchaseDef = GameDatas.purchases.GetNonIapPurchaseForType(purchaseType);
        Singleton<GameState>.Instance.Wallet.TryPurchaseItem(purchaseDef.currency, purchaseDef.cost
        , delegate (int coinCost, int gemCost)
        {
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce("event:/ui/button_gems_purchased");
            if (purchaseDef.currency == Wallet.Currency.POINTS)
            {
                Singleton<GameState>.Instance.ShoppingCart.BuyPVPItems(purchaseType, BuyCallback);
            }
            else if (purchaseDef.currency == Wallet.Currency.CHAMPIONSHIPS)
            {
                Singleton<GameState>.Instance.ShoppingCart.DoChampionshipPurchase(purchaseType, BuyCallback);
            }
            // This is logged inside the charge delegate, whether or not BuyCallback later reports
            // success.
            SceneSingleton<WeldarixAnalytics>.Instance.NonIAPPurchaseMade(purchaseDef.currency, purchaseDef.cost, purchaseType.ToString(), 1);

        }, 0, 0, false);
    }

    void BuyCallback(bool flag, List<ResourceContent> contents)
    {
        // The shop is found by a scene search and its balance refreshed before the flag check, so
        // the label updates on failure too.
        UI_Laddder_shop shop = UnityEngine.Object.FindObjectOfType<UI_Laddder_shop>();
        if (!UtilityFunctions.IsNull(shop))
        {
            shop.Refresh();
        }
        if (!flag)
        {
            return;
        }

        if (purchaseType == PurchaseType.BossAnubisFrags)
        {
            // do nothing
        }
        else if (purchaseType == PurchaseType.MatchGems || purchaseType == PurchaseType.MatchPoints)
        {
            SceneSingleton<UIManage>.Instance.ShowAward(contents, null);
        }
        else
        {
            List<string> cardIDs = new List<string>();
            foreach (ResourceContent tempContent in contents)
            {
                // ResourceType is tested as bit flags: any content sharing a bit with MINONS
                // counts as a card.
                if ((tempContent.type & ResourceType.MINONS) != 0)
                {
                    cardIDs.Add(tempContent.id);
                }
            }
            if (cardIDs.Count > 0)
            {
                SceneSingleton<UIManage>.Instance.OpenShowCards(cardIDs, false);
            }
        }
    }

    public void ShowItemDesc()
    {
        // Init must have run first, because it sets this callback.
        OpenDescMsg.Invoke(purchaseType);
    }
}
