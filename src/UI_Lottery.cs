/*
 * Runs the card-draw shop for three draw kinds, numbered 0 to 2. LotteryCard checks a draw's
 * definition and remaining count, then pays through the wallet. DoRequest starts the draw
 * animation and asks the card dealer for cards. LotteryCardCallback then plays the reveal and
 * opens the card view, or on refusal puts the shop back to idle. Playanimation and
 * PlayEndAnimation share the AllowResetAnimation flag, so the reveal waits for the draw animation.
 * LastLotteryType carries the last draw index from the request to the animation, the repeat from
 * ShowCardsViewClose, and the flag passed to OpenShowCards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public class UI_Lottery : MonoBehaviour
{
    public Button CloseViewBtn;
    public GameObject showCardsView;
    public Image[] currencyImages;//0goldImage,1diamondImage
    public Text[] priceTexts;//0priceGoldText,1priceDiamondText
    
    public string showAnimationName;
    public string idleAnimationName;
    public string[] choukaAnimationName;
    public string loadingAnimationName;
    
    private GameObject thisShowCardsView = null;
    public GameObject[] btns;
    public ParticleSystem[] particles;

    public SkeletonGraphic animationTarget;

    /// <summary>
    /// This only changes the label in priceTexts[1]. PriceToFree sets it, and a successful reveal
    /// clears it and restores the listed cost.
    /// </summary>
    private bool FreeCardDeal = false;

    /// <summary>
    /// Holds the index (0, 1 or 2) of the last requested draw, and -1 until LotteryCard first runs.
    /// </summary>
    private int LastLotteryType = -1;

    /// <summary>
    /// Playanimation clears this while the draw animation plays. PlayEndAnimation waits for it to
    /// be true before it starts the reveal.
    /// </summary>
    private bool AllowResetAnimation = true;

    /// <summary>
    /// Hides every shop button. For a valid index it stops that draw's particles, plays the draw
    /// animation once and waits for it to end, then loops the loading animation until the reveal
    /// replaces it.
    /// </summary>
    public IEnumerator Playanimation(int i){
        AllowResetAnimation = false;
        foreach(var item in btns){
            item.SetActive(false);
        }
        // A negative index skips the animation, so the flag is released at once and a reveal need
        // not wait.
        if(i>=0){
            particles[i].Stop();
            UtilityFunctions.PlayAnimation(animationTarget, choukaAnimationName[i], false, 0.0f, 1.0f, 0.0f, 1.0f);
            while (UtilityFunctions.IsPlayingAnimation(animationTarget, choukaAnimationName[i]))
            {
                yield return null;
            }
            UtilityFunctions.PlayAnimation(animationTarget, loadingAnimationName, true, 0.0f, 1.0f, 0.0f, 1.0f);
        }
        AllowResetAnimation = true;
    }


    void Start()
    {
        
        // Index i of currencyImages and priceTexts is draw kind i. Entries with no purchase
        // definition, or with a type value below 30, keep whatever sprite and text they already
        // had.
        for(int i= 0;i<currencyImages.Length;i++){
            PurchaseType type = GetTypeByType(i);
            NonIapPurchaseData purchaseDef = GameDatas.purchases.GetNonIapPurchaseForType(type);
            if(purchaseDef == null || (int)type<30){
                continue;
            }
            currencyImages[i].sprite = SceneSingleton<UI_SpritesManager>.Instance.GetCurrencySprite(purchaseDef.currency);
            priceTexts[i].text = "X " + purchaseDef.cost;
        }
    }

    public void PriceToFree()
    {
        FreeCardDeal = true;
        // Only the label changes here; LotteryCard still passes purchaseDef.cost to the wallet.
        priceTexts[1].text = Translatable.GetTranslation("DealCard.Price.Free", false);
    }

    public void LotteryCard(int type)//传入招牌类型
    {
        //connnect server to get lottery result
        PurchaseType lotteryType = this.GetTypeByType(type);
        // This is stored before any check, so a refused or unaffordable request still becomes the
        // draw that a later repeat uses.
        LastLotteryType = type;
        Wallet wallet = Singleton<GameState>.Instance.Wallet;
        NonIapPurchaseData purchaseDef = GameDatas.purchases.GetNonIapPurchaseForType(lotteryType);
        if(purchaseDef == null||(int)lotteryType<30){
            return;
        }
        // Each draw kind has its own remaining-count limit on the card dealer. All three show the
        // same prompt when it is used up.
        if(lotteryType == PurchaseType.coinCardDeal&&Singleton<GameState>.Instance.CardDealer.RestCoinDeals <= 0)
        {
            SceneSingleton<UIManage>.Instance.promptBoxScript.CoinCardDealErrorOfTimes();
            return;
        }
        if (lotteryType == PurchaseType.gemCardDeal1 && Singleton<GameState>.Instance.CardDealer.RestGem1Deals <= 0)
        {
            SceneSingleton<UIManage>.Instance.promptBoxScript.CoinCardDealErrorOfTimes();
            return;
        }
        if (lotteryType == PurchaseType.gemCardDeal2 && Singleton<GameState>.Instance.CardDealer.RestGem2Deals <= 0)
        {
            SceneSingleton<UIManage>.Instance.promptBoxScript.CoinCardDealErrorOfTimes();
            return;
        }
        // The wallet gets the currency and cost. The delegate receives the coin and gem amounts,
        // starts the server request with them and records the purchase for analytics.
        wallet.TryPurchaseItem(purchaseDef.currency, purchaseDef.cost, delegate(int coinCost, int gemCost)
        {
            this.DoRequest(lotteryType, coinCost, gemCost, new Action<bool, List<string>>(this.LotteryCardCallback));
            SceneSingleton<WeldarixAnalytics>.Instance.NonIAPPurchaseMade(purchaseDef.currency, purchaseDef.cost, lotteryType.ToString(), 1);
        }, 0, 0, false);
    }
    public void DoRequest(PurchaseType lotteryType, int coinCost, int gemCost, Action<bool, List<string>> callback)
    {
        // The sound follows whichever amount is positive, and coins win when both are.
        if (coinCost > 0)
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce("event:/ui/button_coins_purchased");
        else if (gemCost > 0)
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce("event:/ui/button_gems_purchased");

        // The close button stays disabled until ShowCardsViewClose, or a refused deal, turns it back on.
        CloseViewBtn.interactable = false;
        // StartCoroutine runs Playanimation up to its first yield before CardDeal is called.
        // AllowResetAnimation is therefore already false if the result arrives at once, and the
        // reveal waits for the draw animation.
        StartCoroutine(Playanimation(LastLotteryType));
        Singleton<GameState>.Instance.CardDealer.CardDeal(lotteryType, coinCost, gemCost, new Action<bool, List<string>>(this.LotteryCardCallback));
    }

    /// <summary>
    /// Maps a draw index to its purchase type: 0 is coinCardDeal, 1 is gemCardDeal1, 2 is
    /// gemCardDeal2. Any other index logs an error and falls back to gemSmall.
    /// </summary>
    private PurchaseType GetTypeByType(int type){
        switch(type){
            case 0:
            return PurchaseType.coinCardDeal;
            case 1:
            return PurchaseType.gemCardDeal1;
            case 2:
            return PurchaseType.gemCardDeal2;
            default:
            Logger.Error("ERROR TYPE OF CARDDEAL"+type, false);
            return PurchaseType.gemSmall;
        }
    }


    public void LotteryCardCallback(bool result,List<string> allCard)
    {
        if (result)
        {
            // On success the reveal coroutine takes over; it waits for the draw animation first.
            StartCoroutine(PlayEndAnimation(allCard, null));
        }
        else
        {
            // The server refused the deal (its prompt tells why): the draw stops and the shop is
            // usable again.
            StopAllCoroutines();
            AllowResetAnimation = true;
            UtilityFunctions.PlayAnimation(animationTarget, idleAnimationName, true, 0.0f, 1.0f, 0.0f, 1.0f);
            foreach(var item in particles){
                item.Play();
            }
            foreach(var item in btns){
                item.SetActive(true);
            }
            CloseViewBtn.interactable = true;
        }
    }

    public IEnumerator ShowCards(List<string> allCard)
    {
        yield return new WaitForSeconds(0.5f);
        SceneSingleton<UIManage>.Instance.OpenShowCards(allCard, true);//如果要强制只能用钻石的话，这里是false
    }

    public IEnumerator PlayEndAnimation(List<string> allCard,Action addCloseViewListenerForTutorial=null)
    {
        
        // This waits frame by frame until Playanimation has finished the draw animation, or was
        // skipped for a negative index.
        while (! AllowResetAnimation){
            yield return null;
        }
        UtilityFunctions.PlayAnimation(animationTarget, showAnimationName, false, 0.0f, 1.0f, 0.0f, 1.0f);
        while (UtilityFunctions.IsPlayingAnimation(animationTarget, showAnimationName))
        {
            yield return null;
        }
        UtilityFunctions.PlayAnimation(animationTarget, idleAnimationName, true, 0.0f, 1.0f, 0.0f, 1.0f);
        // Running this after the reveal means the free label lasts for exactly one successful
        // draw, and then the index 1 price text shows its cost again.
        if(FreeCardDeal){
            priceTexts[1].text = "X " + GameDatas.purchases.GetNonIapPurchaseForType(GetTypeByType(1)).cost;
            FreeCardDeal = false;
        }
        foreach(var item in particles){
            item.Play();
        }
        foreach(var item in btns){
            item.SetActive(true);
        }
        // The second argument is false only when LastLotteryType falls outside 0 to 2, because
        // only then does GetTypeByType return gemSmall.
        SceneSingleton<UIManage>.Instance.OpenShowCards(allCard,!(GetTypeByType(LastLotteryType)==PurchaseType.gemSmall));
        if(addCloseViewListenerForTutorial!=null){
            addCloseViewListenerForTutorial();
        }
        yield return null;
    }


    public void ShowCardsViewClose(bool isAgain)
    {
        CloseViewBtn.interactable = true;
        // A repeat goes through LotteryCard again, so it runs the same count checks and payment as
        // a fresh draw of the last kind.
        if(isAgain)
            LotteryCard(LastLotteryType);
        
    }
    /// <summary>
    /// Waits one frame, then repeats the last draw when asked.
    /// </summary>
    private IEnumerator ResetBtnAndAnimation(bool isAgain)
    {
        
        yield return null;
        
        if(isAgain)
            LotteryCard(LastLotteryType);
        
    }


    public void CloseView()//viewmanager使用
    {
        SceneSingleton<UIManage>.Instance.HideLottery();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("lottery_close", false);
    }
}
