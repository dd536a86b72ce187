/*
 * Runs the special gift offer panel. SetView shows the offerBundle1 price and toggles the
 * children's day hint from a GameState flag. Shop shows the loading overlay and starts the
 * offerBundle1 purchase through the server handler with ShopCallback as its callback. ShopCallback
 * hides the overlay and, on success, records the purchase in meta events, shows the rewards,
 * closes the panel and refreshes the main menu gift buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_SpecialGiftView : MonoBehaviour {
    public Text priceText;
    public GameObject childrenDayPrivilegeHint;

	public void SetView()
	{
        priceText.text = GameDatas.purchases.GetIapPurchaseForType(PurchaseType.offerBundle1).PriceString;
        childrenDayPrivilegeHint.SetActive(Singleton<GameState>.Instance.isChildrensDayGemEventActive);
    }
	
	public void Shop()
	{
        SceneSingletonRequireExisting<Loading>.Instance.ShowLoading ();
		Singleton<GameController>.Instance.ServerHandler.DoIap ("IapGift", PurchaseType.offerBundle1, new Action<bool, List<ResourceContent>, PurchaseType>(ShopCallback));
	}

	public void ShopCallback(bool success, List<ResourceContent> rewards, PurchaseType type)
	{
        SceneSingletonRequireExisting<Loading>.Instance.HideLoading ();
		// On failure only the loading overlay is removed, and the panel stays open so the player
		// can try again or close it.
		if (success)
		{
            Singleton<GameController>.Instance.MetaEventsHandler.SetMetaEventData("offerBundle1HasBeenPurchased", 1);
			SceneSingleton<UIManage>.Instance.ShowAward (rewards, null);
			SceneSingleton<UIManage>.Instance.HideSpecialGiftView ();
			SceneSingleton<UIManage>.Instance.mainMenuScript.SetGifyBtns ();
		}
	}
		
	public void Close()
	{
		SceneSingleton<UIManage>.Instance.HideSpecialGiftView();
	}
}
