/*
 * Shows the month card offer and drives either its purchase or its daily claim, using state from
 * the game state's month card handler. SetView must run before Buy, because Buy acts on the two
 * flags that SetView caches. When the card is active, the button claims the daily reward and the
 * view refreshes through GetMonthCardEverydayAwardCallback. Otherwise the view shows the offer's
 * price and description, and the button starts a store purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MonthCardView : MonoBehaviour
{
    public Image stateImg;
    public Button buyBtn;
    public Sprite[] stateSprite;
    public Sprite[] buyBtnSprite;
    public Text DayText;
    public Text DescText;
    public Text buyBtnText;
    public GameObject childrenDayPrivilegeHint;
    public Animator viewAnimator;

    /// <summary>
    /// Copied from the handler in SetView; true means the card is active, and Buy then takes the
    /// claim path.
    /// </summary>
    private bool canGetMonth = false;
    private bool isClaimable = false;

    public void SetView()
    {
        canGetMonth = Singleton<GameState>.Instance.monthCardHandler.monthCardState;
        isClaimable = Singleton<GameState>.Instance.monthCardHandler.isClaimable;
        
        // The event hint appears only while the event is active and the card is not.
        if (Singleton<GameState>.Instance.isChildrensDayGemEventActive)
            childrenDayPrivilegeHint.SetActive(!canGetMonth);
        else
            childrenDayPrivilegeHint.SetActive(false);

        if (canGetMonth)
        {
            stateImg.sprite = stateSprite[0];
            buyBtn.interactable = isClaimable;
            buyBtnText.text = Translatable.GetTranslation(isClaimable ? "UI.Common.Claim" : "UI.Common.Claimed");
            // Sprite 0 marks a claim that is available; sprite 1 marks one already taken.
            buyBtn.image.sprite = buyBtnSprite[buyBtn.interactable ? 0 : 1];
            DayText.gameObject.SetActive(true);
            DayText.text = Translatable.GetTranslation("UI.GemShop.MonthCard_day1");
            DescText.text = Translatable.GetTranslationWithParameter("UI.GemShop.MonthCard_desc2", "<color=#21ff21>" + Singleton<GameState>.Instance.monthCardHandler.GetVipDays() + "</color>");
            
        }
        else
        {
            stateImg.sprite = stateSprite[0];
            SetDesc();
            DayText.gameObject.SetActive(true);
            DayText.text = Translatable.GetTranslation("UI.GemShop.MonthCard_day1");
			buyBtnText.text = GameDatas.purchases.GetIapPurchaseForType(PurchaseType.MonthCard).PriceString;
        }

        viewAnimator.enabled = true;
    }

    public void CloseView()
    {
        SceneSingleton<UIManage>.Instance.HideMonthCardView();
    }

    void SetDesc()
    {
        // Three coloured amounts fill the translation's placeholders in order: the upfront gems
        // from the purchase data, the daily gems from the subscription data, and the total over
        // the period. For example, 300 upfront, 100 per day and 30 days give 300, 100 and 3300.
        string[] temp = new string[3];
		var monCardInfo = GameDatas.purchases.GetPurchaseDataForType(PurchaseType.MonthCard);
		int 钻石 = (int)monCardInfo.contents[0].amount;
		var vipInfo = GameDatas.purchases.GetSubscriptDataForType(PurchaseType.MonthCard);
		int 天数 = vipInfo.period;
		int 每日钻石 = (int)vipInfo.contents[0].amount;
        temp[0] = @"<color=#21ff21>" + 钻石 + @"</color><quad name=Gem size=24 width=1 offsetX=0 offsetY=-3 /> ";
        temp[1] = @"<color=#21ff21>" + 每日钻石 + @"</color><quad name=Gem size=24 width=1 offsetX=0 offsetY=-3 /> ";
        temp[2] = @"<color=#21ff21>" + (天数 * 每日钻石 + 钻石) + @"</color><quad name=Gem size=24 width=1 offsetX=0 offsetY=-3 /> ";

        DescText.text = Translatable.GetTranslationWithParameters("UI.GemShop.MonthCard_desc1", temp);
    }

    public void Buy()
    {
        if (canGetMonth && isClaimable)
        {
            Singleton<GameState>.Instance.monthCardHandler.SubScriptClaim(GetMonthCardEverydayAwardCallback);
        }
        else
        {
            // The loading overlay is shown before the purchase request starts.
            SceneSingletonRequireExisting<Loading>.Instance.ShowLoading();
            Singleton<GameState>.Instance.monthCardHandler.BuyMonthCard();
        }
    }

    public void GetMonthCardEverydayAwardCallback(List<ResourceContent> rewards)
    {
        SetView();
        // SetView leaves the animator enabled, so it is switched off again here, after the refresh
        // and before the award popup opens.
        viewAnimator.enabled = false;
        SceneSingleton<UIManage>.Instance.ShowAward(rewards);
    }
}
