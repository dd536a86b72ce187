/*
 * Builds the row of shop cards and runs the purchases started from them. SetInfo fills the row
 * from the main-menu purchase list, and SetInfo_InGame from a short list picked by the player's
 * state. Both set isMainmenu, which later picks the purchase callback and how Close hides the
 * panel. SetEntities reuses child cards before instantiating the prefab and widens the list to
 * fit. After a successful main-menu purchase of a one-time offer, the cards are rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GemShopPanel : SceneSingleton<GemShopPanel>
{
    public GemShopEntity ItemEntity;
    public RectTransform ItemList;
    /// <summary>
    /// Set by whichever SetInfo ran last; Buy, the callbacks and Close all branch on it.
    /// </summary>
    bool isMainmenu;

    public event Action closeListener;

    public void SetInfo()
    {
        var list = GameDatas.purchases.GetGemShopPurchases();
        SetEntities(list);
        isMainmenu = true;
        // An ad request goes out on each call, including the rebuild after a one-time purchase.
        Singleton<AdvertisementManager>.Instance.PlayAd(AdId.openGemShop, null);
    }

    public void SetInfo_InGame()
    {
        var list = new List<PurchaseType>();
        if (GameDatas.purchases.containsIAPPurchaseType(PurchaseType.gemSmall))
        {
            list.Add(PurchaseType.gemSmall);
        }

        var card = Singleton<GameState>.Instance.cardManage.GetCard("108");
        // Card 108 with level plus fragments below 5 gets the card bundle: level 2 with 2
        // fragments gives 4. Otherwise the gem and coin bundle is offered. A missing card counts
        // as below 5.
        if (card == null || card.cardLv + (int) card.frags < 5)
        {
            if (GameDatas.purchases.containsIAPPurchaseType(PurchaseType.cardBundle))
            {
                list.Add(PurchaseType.cardBundle);
            }
        }
        else
        {
            if (GameDatas.purchases.containsIAPPurchaseType(PurchaseType.gemCoinBundle))
            {
                list.Add(PurchaseType.gemCoinBundle);
            }
        }

        isMainmenu = false;
        SetEntities(list);
        gameObject.SetActive(true);
    }

    private void SetEntities(List<PurchaseType> gemItemTypes)
    {
        int index = 0;
        for (int i = 0; i < gemItemTypes.Count; i++)
        {
            var type = gemItemTypes[i];
            // While the event is active, both discount packs are skipped and take no slot, so
            // index counts only the cards actually filled.
            if (Singleton<GameState>.Instance.isChildrensDayGemEventActive
                && (type == PurchaseType.gemDiscount1 || type == PurchaseType.gemDiscount2))
            {
                continue;
            }

            if (index < ItemList.childCount)
            {
                var entity = ItemList.GetChild(index).GetComponent<GemShopEntity>();
                entity.InitItem(type);
            }
            else
            {
                var entity = Instantiate(ItemEntity);
                entity.transform.SetParent(ItemList);
                entity.transform.localPosition = Vector3.zero;
                entity.transform.localScale = Vector3.one;
                entity.InitItem(type);
            }

            index++;
        }

        // Cards left over from a longer earlier list are hidden rather than destroyed.
        for (; index < ItemList.childCount; index++)
        {
            ItemList.GetChild(index).gameObject.SetActive(false);
        }

        var grid = ItemList.GetComponent<GridLayoutGroup>();
        // Width is the padding plus one cell and one spacing per card. Padding 10 and 10, cell
        // 200, spacing 20 and 3 cards give 680. The list only grows, so a larger current width is
        // kept.
        var width = grid.padding.left + grid.padding.right + (grid.cellSize.x + grid.spacing.x) * index;
        if (width < ItemList.sizeDelta.x)
        {
            return;
        }

        var height = ItemList.sizeDelta.y;
        ItemList.sizeDelta = new Vector2(width, height);
    }

    public void Buy(PurchaseType type)
    {
        SceneSingletonRequireExisting<Loading>.Instance.ShowLoading();
        if (isMainmenu)
        {
            Singleton<GameController>.Instance.ServerHandler.DoIap("IapGem", type, callback_inMainmenu);
        }
        // inGame 购买
        else
        {
            Singleton<GameController>.Instance.ServerHandler.DoIap("IapGem", type, callback_inGame);
        }
    }

    void callback_inMainmenu(bool success, List<ResourceContent> rewards, PurchaseType type)
    {
        SceneSingletonRequireExisting<Loading>.Instance.HideLoading();
        if (success)
        {
            // BuyOnce records the one-time flag and returns true only for the discount packs and
            // the first coin offer, and only then are the cards rebuilt.
            if (BuyOnce(type))
                SetInfo();
            SceneSingleton<UIManage>.Instance.ShowAward(rewards, null);
        }
    }

    void callback_inGame(bool success, List<ResourceContent> rewards, PurchaseType type)
    {
        SceneSingletonRequireExisting<Loading>.Instance.HideLoading();
        // In game, the panel closes after either outcome, and a failure shows the offline notice
        // instead of rewards.
        if (success)
            BuyOnce(type);
        else
            SceneSingleton<UI_InGame>.Instance.ShowOffLine();

        Close();
    }

    bool BuyOnce(PurchaseType type)
    {
        switch (type)
        {
            case PurchaseType.gemDiscount1:
            case PurchaseType.gemDiscount2:
            case PurchaseType.coinOffer1:
                // The key is the enum name followed by HasBeenPurchased, stored with the value 1.
                Singleton<GameController>.Instance.MetaEventsHandler.SetMetaEventData(type + "HasBeenPurchased", 1);
                return true;
        }

        return false;
    }

    public void Close()
    {
        if (isMainmenu)
        {
            SceneSingleton<UIManage>.Instance.HideGemShop();
        }
        else
        {
            gameObject.SetActive(false);
        }

        // Listeners fire after the panel is hidden, in both contexts.
        if (this.closeListener != null)
        {
            this.closeListener();
        }
    }
}
