/*
 * Controls a slide-out strip of gift buttons on the main menu. SetView shows the card and coin
 * offer buttons only when their flag and IAP entry exist, counts how many are shown, and snaps the
 * strip to its position for the current open or closed state. Open slides it the other way over
 * half a second and swaps the hint arrow. Only the two counted buttons change the slide distance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_MainmenuGiftBtns : MonoBehaviour
{
    public Button openViewBtn;
    public RectTransform allBtnRect,btnListRect;

    public Button specialGiftBtn,cardGiftBtn,monthCardBtn,coinGiftBtn;
    public RectTransform hintImgRect;


    /// <summary>
    /// Counts only the card and coin offer buttons that SetView turned on.
    /// </summary>
    int activeBtnAmount;
    bool viewIsShow;

    public void SetView()
    {
        // The count is rebuilt on every call, so repeated refreshes do not add up.
        activeBtnAmount = 0;
        var cardOffer = Singleton<GameController>.Instance.ShowCardGift1 && GameDatas.purchases.containsIAPPurchaseType(PurchaseType.cardOffer1);
        cardGiftBtn.gameObject.SetActive(cardOffer);
        if(cardOffer)
            activeBtnAmount++;
        var coinsOffer = Singleton<GameController>.Instance.CanBuyCoinsGift && GameDatas.purchases.containsIAPPurchaseType(PurchaseType.coinOffer);
        coinGiftBtn.gameObject.SetActive(coinsOffer);
        if(coinsOffer)
            activeBtnAmount++;

        // The strip snaps with no tween here, and it keeps the current open or closed state.
        var x = getPosX(viewIsShow);
        btnListRect.anchoredPosition = new Vector2(x, btnListRect.anchoredPosition.y);
        gameObject.SetActive(true);
    }

    private int getPosX(bool show)
    {
        // With no offers the strip is parked at 135, whatever show says.
        if (activeBtnAmount == 0)
            return 135;

        // Each counted button adds 96 units of travel. For example, two buttons open give -15 -
        // 192 = -207, and closed gives -15.
        return show ? -15 - (activeBtnAmount * 96) : -15;
    }

    public void Open()
    {
        // The target is computed for the opposite state before viewIsShow flips, so the tween
        // heads where the strip is going.
        var posX = getPosX(!viewIsShow);
        btnListRect.DOAnchorPosX(posX,0.5f);
        viewIsShow = !viewIsShow;
        // The hint shows only while the strip is closed.
        hintImgRect.gameObject.SetActive(!viewIsShow);

    }

    public void OpenSpecialGiftView()
    {
        SceneSingleton<UIManage>.Instance.OpenSpecialGiftView();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_specialGift", false);
    }
    public void OpenCardGiftView()
    {
        SceneSingleton<UIManage>.Instance.OpenCardGiftView();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_cardGift", false);
    }
    public void OpenCoinGiftView()
    {
        SceneSingleton<UIManage>.Instance.OpenCoinsGiftView(null, 0, 0, 0);
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_coinGift", false);
    }
    public void OpenMonthCardView()
    {
        SceneSingleton<UIManage>.Instance.OpenMonthCardView();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_monthCard", false);
    }
    public void OpenSigninView()
    {
        SceneSingleton<UIManage>.Instance.ShowSigninView();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_signin", false);
    }
}
