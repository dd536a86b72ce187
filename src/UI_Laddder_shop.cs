/*
 * Fills a horizontal shop strip with one entry per purchase from either the PVP list or the match
 * list, chosen by show_PVP_shop, and keeps a balance label in step with the matching wallet
 * currency. Start sizes the panel, reuses existing child entries and creates more from two
 * alternating prefabs. It hands each entry ShowItemDescMsg, which forwards a tapped item to
 * pvpLadderShopItem. RefreshWithAnimation counts the label up from its current text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Laddder_shop : MonoBehaviour
{
    /// <summary>
    /// When true, this selects the PVP list, the POINTS balance and the ladder-shop close path;
    /// when false, the match list, CHAMPIONSHIPS and the match-shop close path.
    /// </summary>
    public bool show_PVP_shop;


    public Text currentPoints;
    public RectTransform itemPanel;

    public UI_Laddder_shopEntity itemPrefab_high;
    public UI_Laddder_shopEntity itemPrefab_low;
    public PVPLadderShopItem pvpLadderShopItem;
    void Start()
    {
        List<PurchaseType> purchaseTypes;
        if (show_PVP_shop)
        {
            purchaseTypes = GameDatas.purchases.GetPVPShopPurchase();
        }
        else
        {
            purchaseTypes = GameDatas.purchases.GetMatchShopPurchase();
        }

        SetItemPanelWidth(purchaseTypes.Count);

        // The prefab choice alternates per index, not per created entry: even indices take
        // itemPrefab_high and odd ones itemPrefab_low. Only newly created entries use a prefab at
        // all.
        bool useHighPrefab = true;
        int i = 0;
        for (; i < purchaseTypes.Count; i++)
        {
            if (i < itemPanel.childCount)
            {
                Transform child = itemPanel.GetChild(i);
                child.GetComponent<UI_Laddder_shopEntity>().Init(purchaseTypes[i], ShowItemDescMsg);
            }
            else
            {
                UI_Laddder_shopEntity tempEntity = Instantiate(useHighPrefab ? itemPrefab_high : itemPrefab_low);
                tempEntity.transform.SetParent(itemPanel);
                tempEntity.transform.localScale = Vector3.one;
                tempEntity.transform.localPosition = Vector3.zero;
                tempEntity.Init(purchaseTypes[i], ShowItemDescMsg);
            }

            useHighPrefab = !useHighPrefab;
        }
        // Leftover children from a longer earlier list are hidden, not destroyed.
        for (; i < itemPanel.childCount; i++)
        {
            itemPanel.GetChild(i).gameObject.SetActive(false);
        }

    }

    void SetItemPanelWidth(int amount)
    {
        HorizontalLayoutGroup layoutGroup = itemPanel.GetComponent<HorizontalLayoutGroup>();
        LayoutElement tempElement = itemPrefab_high.GetComponent<LayoutElement>();

        // Example: padding 20 and 20, three items of preferred width 200 and spacing 10 give 40 +
        // 600 + 20 = 660. Every item is sized by the high prefab's width.
        float width = layoutGroup.padding.left + layoutGroup.padding.right
            + amount * tempElement.preferredWidth + (amount - 1) * layoutGroup.spacing;
        Vector2 size = itemPanel.sizeDelta;
        size.x = width;
        itemPanel.sizeDelta = size;
    }

    void OnEnable()
    {
        Refresh();
    }


    public void Refresh()
    {
        if (show_PVP_shop)
        {
            currentPoints.text = Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(Wallet.Currency.POINTS).ToString();
        }
        else
        {
            currentPoints.text = Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(Wallet.Currency.CHAMPIONSHIPS).ToString();
        }
    }

    public void Refresh(int count)
    {
        currentPoints.text = count.ToString();
    }

    public void RefreshWithAnimation(int to)
    {
        // The label must hold a plain integer, as Refresh writes it; int.Parse throws otherwise.
        int param1 = int.Parse(currentPoints.text);
        StartCoroutine(CoinTextAnimation(currentPoints, param1, to));
    }

    IEnumerator CoinTextAnimation(Text text, int start, int to)
    {
        // The step is a hundredth of the target, at least 1, applied once per frame. Example: 50
        // to 1000 steps by 10 for about 95 frames; a start at or above the target shows the target
        // at once.
        int addNum = to / 100;
        addNum = Mathf.Max(1, addNum);
        while (start < to)
        {
            text.text = start.ToString();
            start += addNum;
            yield return null;
        }
        text.text = to.ToString();
    }


    public void OnCloseClicked()
    {
        if (show_PVP_shop)
        {
            SceneSingleton<UIManage>.Instance.HideLadder_Shop();
        }
        else
        {
            SceneSingleton<UIManage>.Instance.HideMatchShop();
        }
    }

    public void ShowItemDescMsg(PurchaseType type)
    {
        pvpLadderShopItem.SetView(type);
    }
}
