/*
 * Runs a card gift offer popup. SetView hides the first slot and shows the second only when the
 * offer flag is on and a store purchase for cardOffer1 is found. Buy shows a loading overlay
 * before starting the in-app purchase, and ShopCallback hides it again. On success, ShopCallback
 * records a cardOffer1 purchase, shows the rewards, closes the view and refreshes the menu's gift
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CardGiftView : MonoBehaviour {
    public GameObject[] content;
    public Text[] priceText;
    public GameObject[] childrenDayPrivilegeHint;

	public void SetView()
	{
        content[0].SetActive(false);
        bool show = Singleton<GameController>.Instance.ShowCardGift1 && GameDatas.purchases.GetIapPurchaseForType(PurchaseType.cardOffer1) != null;
        content[1].SetActive(show);
        if (show)
        {
            priceText[1].text = GameDatas.purchases.GetIapPurchaseForType(PurchaseType.cardOffer1).PriceString;
            childrenDayPrivilegeHint[1].SetActive(Singleton<GameState>.Instance.isChildrensDayGemEventActive);
        }
	}

    public void CloseView()
    {
        SceneSingleton<UIManage>.Instance.HideCardGiftView();
    }

    public void Buy(int index)
	{
        SceneSingletonRequireExisting<Loading>.Instance.ShowLoading();
        // Index 0 buys cardOffer1, and any other index buys cardOffer2.
        if (index == 0)
            Singleton<GameController>.Instance.ServerHandler.DoIap("IapGift", PurchaseType.cardOffer1, ShopCallback);
        else
            Singleton<GameController>.Instance.ServerHandler.DoIap("IapGift", PurchaseType.cardOffer2, ShopCallback);

    }

    public void ShopCallback(bool success, System.Collections.Generic.List<ResourceContent> rewards, PurchaseType type)
    {
        // The overlay is hidden on failure too, and a failed purchase leaves the view open.
        SceneSingletonRequireExisting<Loading>.Instance.HideLoading();
        if (success)
        {
            if (type == PurchaseType.cardOffer1)
            {
                Singleton<GameController>.Instance.MetaEventsHandler.SetMetaEventData("cardOffer1HasBeenPurchased", 1);
            }
            SceneSingleton<UIManage>.Instance.ShowAward(rewards);
            SceneSingleton<UIManage>.Instance.HideCardGiftView();
            SceneSingleton<UIManage>.Instance.mainMenuScript.SetGifyBtns();
        }
    }
}
