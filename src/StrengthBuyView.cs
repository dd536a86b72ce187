/*
 * Offers ways to get strength. Start shows a package panel when the purchase data lists either
 * strength IAP type, and otherwise a plain board with only the title and an OK button. Both
 * purchase buttons show the loading overlay and send an IAP request, and a watched rewarded ad
 * triggers a non-IAP purchase. All three routes end in BuyCallback, which closes the view and
 * shows the rewards on success.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StrengthBuyView : MonoBehaviour
{
	public Translatable contentText;
	public Translatable iapPriceText;
	
	public Sprite[] btnSprite;
	
	public Button OKButton;
	public Button DoIapButton;
	public Button AdsButton;
    public Button goGemShopButton;
    public GameObject childrenDayPrivilegeHint;

	public GameObject board;
	
	public GameObject package;
	public GemShopEntity strengthPackage;
	public GemShopEntity strengthBundle;

	private void Start()
	{
		bool hasBundle = GameDatas.purchases.containsIAPPurchaseType(PurchaseType.strengthPackage)
			|| GameDatas.purchases.containsIAPPurchaseType(PurchaseType.strengthBundle);
		
		if(hasBundle)
		{
			this.board.SetActive(false);
			this.package.SetActive(true);

			this.strengthPackage.InitItem(PurchaseType.strengthPackage);
			this.strengthBundle.InitItem(PurchaseType.strengthBundle);
		}
		else
		{
			this.board.SetActive(true);
			this.package.SetActive(false);
			
			this.contentText.SetTranslate("StrengthView.Title", false);
            
			// The fallback board hides every buy route, leaving OK as the only action.
			this.DoIapButton.gameObject.SetActive(false);
			this.AdsButton.gameObject.SetActive(false);
            this.goGemShopButton.gameObject.SetActive(false);

			this.OKButton.gameObject.SetActive(true);
		}
	}

	public void OnBuyClicked()
	{
		SceneSingletonRequireExisting<Loading>.Instance.ShowLoading();

		// Both buy buttons send the same "IapHeart" id and differ only in the purchase type.
		Singleton<GameController>.Instance.ServerHandler.DoIap("IapHeart", PurchaseType.strengthPackage, this.BuyCallback);
	}	

	public void OnBuyStrengthBundleClicked()
	{		
		SceneSingletonRequireExisting<Loading>.Instance.ShowLoading();

		Singleton<GameController>.Instance.ServerHandler.DoIap("IapHeart", PurchaseType.strengthBundle, this.BuyCallback);
	}

	public void BuyCallback(bool success, List<ResourceContent> rewards, PurchaseType type)
	{
		// Closes the view whatever the outcome; rewards are shown only on success.
		SceneSingletonRequireExisting<Loading>.Instance.HideLoading();
		
		this.OnCloseClicked();
		
		if(success)
		{
			SceneSingleton<UIManage>.Instance.ShowAward(rewards, null);
		}
		else
		{
            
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
			// The ad reward is bought as a non-IAP item. The delegate supplies the
			// strengthPackageAds type so the result fits BuyCallback's three-argument signature.
			Singleton<GameState>.Instance.ShoppingCart.BuyNonIapItems(PurchaseType.strengthPackageAds, delegate(bool success, List<ResourceContent> rewards) 
			{
   				BuyCallback(success, rewards, PurchaseType.strengthPackageAds); 
			});
		}
		else 
		{
			// If the ad was not watched, no purchase is made and the player gets a prompt instead.
			SceneSingleton<UIManage>.Instance.promptBoxScript.WatchADsFailed(null);
		}
	}

	public void OnCloseClicked()
	{
		SceneSingleton<UIManage>.Instance.HideStrengthView();
	}

    public void OnGoGemShopClicked()
    {
        // Hides the strength view before opening the gem shop.
        SceneSingleton<UIManage>.Instance.HideStrengthView();
        SceneSingleton<UIManage>.Instance.OpenGemShop();
    }
}
