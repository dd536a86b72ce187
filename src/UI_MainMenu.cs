/*
 * Drives the main menu: a Spine scene that plays an opening, idle and mode-entry animations, the
 * PVE and PVP buttons, red-dot hints, gift, sign-in and ad buttons, a children's-day countdown,
 * and a sliding left-bottom panel. OnEnable refreshes the buttons, reads whether the PVP tutorial
 * unlock is done, and starts the opening sequence if the skeleton is ready; otherwise Start does
 * it. The opening sequence locks every child button and the back button until its animation ends.
 * It then sets the mode buttons by lock state, loops the idle clip, fades in the PVE particles and
 * raises the main-menu sequence event. A mode click disables all buttons, plays an entry clip and
 * opens that mode's view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public class UI_MainMenu : MonoBehaviour
{
	public SkeletonGraphic scene;

	public Button pveBtn;

	public Button pvpBtn;

	public RectTransform leftBottom;

    [Header("开场动画")]
    public string openAnim;

    [Header("开场动画PVP锁定")]
    public string openAnimPvpLock;

    [Header("普通动画")]
    public string idleAnim;

    [Header("普通动画PVP被锁")]
    public string idleAnimPvpLock;

    [Header("普通动画PVE被锁")]
    public string idleAnimPveLock;

    [Header("进入PVP动画")]
    public string startAnimPvp;

    [Header("进入PVE动画")]
    public string startAnimPve;

    [Header("进入PVP动画PVE被锁")]
    public string startAnimPvpButPveLock;

    [Header("进入PVE动画PVP被锁")]
    public string startAnimPveButPvpLock;

    [Header("PVP解锁动画")]
    public string PvPUnlockAnimation;

    public GameObject LeftBtn;

	public GameObject taskRedPoint;

	public GameObject achievementRedPoint;

	public GameObject mailRedPoint;

	public GameObject leftBottomRedPoint;

	public GameObject adRewardRedPoint;

	public Image OpenLeftBtnImage;
    public GameObject OpenLeftBtnImage2;

	public Sprite[] OpenLeftBtnSprites;

	private bool isLeftBottomShown;

	public CanvasGroup PveParticle;

    public GameObject openMoreGameBtn;

    public UI_MainmenuGiftBtns gifyBtnsSprite;

    //children day
    public RectTransform rightBottomRect;
    public GameObject giftBtnsRedPoint;
    public GameObject monthCardBtnRedPoint;
    public GameObject childrenDayGiftBtn;
    public Text childrenDayCountdownText;

    public GameObject signinRedPoint;

    /// <summary>
    /// This is false while a mode-entry clip plays, and true once the opening sequence or an entry
    /// clip has finished.
    /// </summary>
    public bool SceneAnimationOver
    {
        get;
        set;
    }
    public GameObject monthCardBtn,specialGiftBtn,adRewardBtn;

	/// <summary>
	/// Once a mode button clears this, later clicks on either mode button return early.
	/// </summary>
	public bool allowToClick = true;
    private bool hideParticle = false;
    /// <summary>
    /// Set when OnEnable could start the opening sequence because the skeleton's AnimationState
    /// already existed.
    /// </summary>
    private bool openSequenceStartedOnEnable;
    /// <summary>
    /// Waits until track 0 of the given skeleton has no current entry, then destroys that
    /// skeleton's GameObject.
    /// </summary>
    private IEnumerator CloseClickObj(SkeletonGraphic obj)
    {
        while (obj.AnimationState.GetCurrent(0) != null)
        {
            yield return null;
        }
        Destroy(obj.gameObject);
    }

    /// <summary>
    /// pveUnlocked and pvpUnlocked are true when that mode is open.
    /// </summary>
    private bool pveUnlocked = true;
	private bool pvpUnlocked = true;
    /// <summary>
    /// If one mode is locked, the other is forced unlocked, so at most one lock shows. For example,
    /// with PVP locked the clip is idleAnimPvpLock, and with PVE locked it is idleAnimPveLock.
    /// </summary>
    public void animationTest(){
		if(!pveUnlocked){
			pvpUnlocked = true;
        }
        if(!pvpUnlocked){
			pveUnlocked = true;
        }
		string animationName = pveUnlocked&&pvpUnlocked?idleAnim:(pveUnlocked?idleAnimPvpLock:idleAnimPveLock);
        UtilityFunctions.PlayAnimation(scene, animationName , true, 0.0f, 1.0f, 0.0f, 1.0f);
	}

    private void OnEnable()
    {
        SetOpenMoreGameBtn();

        SetChildrenDayBtn();
        SetGifyBtns();

        // The particles are zeroed before the sequence starts, so ShowPveParticle later fades them
        // in from nothing.
        this.PveParticle.alpha = 0.0f;
        SetRedPoint();
        // This must be read before ShowOpenAnimationSequence starts, because the sequence picks
        // its opening clip from pvpUnlocked on its first frame.
        pvpUnlocked = Singleton<CustomSequenceManager>.Instance.IsCustomSequenceDone(typeof(TutorialSequenceUnlockPvP).ToString());
        if (this.scene.AnimationState != null)
        {
            openSequenceStartedOnEnable = true;
            StartCoroutine(this.ShowOpenAnimationSequence());
        }


        //check display gift btns 
        var isActiveMonthCard = GameDatas.purchases.containsIAPPurchaseType(PurchaseType.MonthCard);
        monthCardBtn.SetActive(isActiveMonthCard);
        // The special gift button needs both the game-controller flag and an offerBundle1 IAP
        // entry. The month card button needs only its IAP entry.
        var isActiveSpecialGift = Singleton<GameController>.Instance.ShowSpecialGift && GameDatas.purchases.containsIAPPurchaseType(PurchaseType.offerBundle1);
        specialGiftBtn.SetActive(isActiveSpecialGift);
        CheckSigninState();
        CheckAdRewardState();
    }
    private void Start(){
        // Only when the first OnEnable skipped it, so the sequence runs once.
        if (!openSequenceStartedOnEnable)
        {
            StartCoroutine(this.ShowOpenAnimationSequence());
        }
        // Clearing the skin first makes SetSkin apply the skin named by the active language code
        // from scratch.
        scene.Skeleton.skin = null;
        scene.Skeleton.SetSkin(FontManage.ActiveLanguage);
    }

    public void SetGifyBtns()
    {
        gifyBtnsSprite.SetView();
    }

    public void CheckSigninState()
    {
        bool state = !Singleton<GameState>.Instance.HasTodaySignined;
        signinRedPoint.SetActive(state);
    }

    public void CheckAdRewardState()
    {
        // When the ad reward is inactive, the button is hidden and the red point is left as it
        // was.
        bool state = Singleton<GameState>.Instance.isAdRewardActive;
        adRewardBtn.SetActive(state);
        if(state){
            List<AdId> needReward = new List<AdId>(){AdId.adShop1,AdId.adShop2,AdId.adShop3};
            bool findOne = false;
            foreach(var item in needReward){
                // The red point turns on as soon as any of the three shop ads has no wait left,
                // that is, a time of zero or less.
                if(ADRewardItem.GetAdNeedTime(item)<=0){
                    findOne = true;
                    break;
                }
            }
            adRewardRedPoint.SetActive(findOne);
        }
    }

    public void SetChildrenDayBtn()
    {
        var state = Singleton<GameState>.Instance.isChildrensDayEventActive && Singleton<GameController>.Instance.CanBuyChildrenDayGift ;
        childrenDayGiftBtn.SetActive(state);
        if(state){
            // Each call made while the event is active starts another countdown coroutine.
            StartCoroutine(childrenDayCountdown());
        }
    }


    public IEnumerator childrenDayCountdown(){
        // The end time is read once. The loop recomputes the remainder against the time manager
        // every frame.
        var endTime = Singleton<GameState>.Instance.ChildrensDayGiftEndTime;
        while(true){
            string remainingTimeStr = string.Empty;
            TimeSpan remainingTime = (endTime - Singleton<TimeManager>.Instance.GetCurrentTime());
            // Once the end time has passed, the button hides and the countdown stops for good.
            if(remainingTime.TotalMinutes<0){
                childrenDayGiftBtn.SetActive(false);
                yield break;
            }
            // More than one day shows only the day count; from 1 day 23 h down it shows HH:MM:SS
            // with the whole hours, so 1 day 5 h shows as "29:00:00".
            if (remainingTime.Days > 1)
            {
                // For example, 2 days 3 h left shows "2" followed by the translated day label.
                remainingTimeStr = $"{remainingTime.Days} {Translatable.GetTranslation("UI.GemShop.MonthCard_day1", false)}";
            }
            else
            {
                remainingTimeStr = $"{((int)remainingTime.TotalHours).ToString("D2")}:{remainingTime.Minutes.ToString("D2")}:{remainingTime.Seconds.ToString("D2")}";
            }
            childrenDayCountdownText.text = remainingTimeStr;
            yield return null;
        }
    }
    private void SetOpenMoreGameBtn()
    {
        // The button appears only when all three hold: the meta events contain
        // "TutorialSequencePvPShop", a cross-promo app id is set, and the language is "zh-CHS".
        // The sprite is looked up only in that case.
        bool isActive = Singleton<GameController>.Instance.MetaEventsHandler.GetMetaEvents().ContainsKey("TutorialSequencePvPShop")&& !string.IsNullOrEmpty(Singleton<GameController>.Instance.CrossPromoAppId)&&FontManage.ActiveLanguage.Equals("zh-CHS");
        if (isActive)
        {
            openMoreGameBtn.GetComponent<Image>().sprite = SceneSingleton<UI_SpritesManager>.Instance.GetCrossPromoAppBtnSprite(Singleton<GameController>.Instance.CrossPromoAppId);
        }
        openMoreGameBtn.SetActive(isActive);
    }

    public void SetRedPoint()
    {
        var taskState = Singleton<GameState>.Instance.ShowUnclaimDailyTask || Singleton<GameState>.Instance.ShowUnclaimMainTask;
        taskRedPoint.SetActive(taskState);
        achievementRedPoint.SetActive(Singleton<GameState>.Instance.ShowUnclaimAchievement);
        mailRedPoint.SetActive(Singleton<GameState>.Instance.ShowUnclaimMail);
        // The left-bottom dot sums up achievements and mail only, not tasks. It stays off while
        // the panel is open, because those buttons are then in view.
        if (this.isLeftBottomShown)
        {
            leftBottomRedPoint.SetActive(false);
        }
        else if (Singleton<GameState>.Instance.ShowUnclaimAchievement || Singleton<GameState>.Instance.ShowUnclaimMail)
        {
            this.leftBottomRedPoint.SetActive(true);
        }
        else
        {
            this.leftBottomRedPoint.SetActive(false);
        }
        // The month-card dots are refreshed with every red-point update.
        SetMonthCardRedPoint();
    }

    public void SetMonthCardRedPoint()
    {
        if (Singleton<GameState>.Instance.monthCardHandler.isClaimable)
        {
            giftBtnsRedPoint.SetActive(true);
            monthCardBtnRedPoint.SetActive(true);
        }
        else
        {
            giftBtnsRedPoint.SetActive(false);
            monthCardBtnRedPoint.SetActive(false);
        }
    }

    protected IEnumerator ShowOpenAnimationSequence()
    {
        SceneSingleton<BackButtonManager>.Instance.BackButtonDisabled = true;
        // GetComponentsInChildren skips inactive objects by default. Buttons that are inactive now
        // are neither locked here nor unlocked afterward.
        Button[] allBtn = transform.GetComponentsInChildren<Button>();
        for (int i = 0; i < allBtn.Length; i++)
        {
            allBtn[i].interactable = false;
        }
        string animaClip = pvpUnlocked?openAnim:openAnimPvpLock;
        UtilityFunctions.PlayAnimation(scene, animaClip, false, 0, 1.0f, 0.0f, 1.0f);
        while (UtilityFunctions.IsPlayingAnimation(scene, animaClip))
        {
            yield return null;
        }
        SceneSingleton<BackButtonManager>.Instance.BackButtonDisabled = false;
        for (int i = 0; i < allBtn.Length; i++)
        {
            allBtn[i].interactable = true;
        }
        // The general unlock above has just set every button interactable. This block then turns
        // off the mode button that is locked, and it applies the same at-most-one-lock rule as
        // animationTest.
        if (!pveUnlocked){
			pvpUnlocked = true;
            pveBtn.interactable = false;
            pvpBtn.interactable = true;
        }else if(!pvpUnlocked){
			pveUnlocked = true;
            pveBtn.interactable = true;
            pvpBtn.interactable = false;
        }else{
            pveBtn.interactable = true;
            pvpBtn.interactable = true;
        }

        string animationName = pveUnlocked&&pvpUnlocked?idleAnim:(pveUnlocked?idleAnimPvpLock:idleAnimPveLock);
        UtilityFunctions.PlayAnimation(scene, animationName , true, 0.0f, 1.0f, 0.0f, 1.0f);
        StartCoroutine(this.ShowPveParticle());
        // The scene becomes ready only after the idle clip has started. The tutorial event and the
        // sign-in view come last, once all input is back on.
        SceneAnimationOver = true;
        Singleton<CustomSequenceManager>.Instance.CustomSequenceEventOccurred("TE_MainMenu");
        SceneSingleton<UIManage>.Instance.TryToShowSigninView();
    }

    private IEnumerator ShowPveParticle()
    {
        // Alpha follows the elapsed time, so the fade takes about one second at any frame rate.
        // The last value inside the loop is below 1, so the line after the loop sets it to exactly
        // 1.
        float timer = 0;

        while (timer < 1.0f)
        {
            PveParticle.alpha = timer;
            timer = timer + Time.deltaTime;
            yield return null;
        }
        PveParticle.alpha = 1;
    }

    public void PveBtnOnClick()
    {
        // A locked mode ignores the click before allowToClick is touched, so the other mode can
        // still be entered.
        if(!pveUnlocked){
            return;
        }
		if (!allowToClick)
		{
			return;
		}
		allowToClick = false;
		Button[] buttons = base.transform.GetComponentsInChildren<Button>();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].interactable = false;
		}
        // The entry clip depends on whether the other mode is locked. The level view opens at once
        // rather than after the clip, and PlaySceneAnimation reports the end through
        // SceneAnimationOver.
        StartCoroutine(this.PlaySceneAnimation(pvpUnlocked?startAnimPve:startAnimPveButPvpLock));
        SceneSingleton<UIManage>.Instance.OpenChooseLevel(null);
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_pve", false);

	}

	public void PvpBtnOnClick()
    {
        if(!pvpUnlocked){
            return;
        }
		if (!allowToClick)
		{
			return;
		}
		allowToClick = false;
		Button[] buttons = base.transform.GetComponentsInChildren<Button>();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].interactable = false;
		}
        // This mirrors PveBtnOnClick: the clip depends on the PVE lock, and the ladder view opens
        // without waiting.
        StartCoroutine(this.PlaySceneAnimation(pveUnlocked?startAnimPvp:startAnimPvpButPveLock));
        SceneSingleton<UIManage>.Instance.OpenLadder(null);
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_pvp", false);
	}

	private IEnumerator PlaySceneAnimation(string animationName)
    {
        UtilityFunctions.PlayAnimation(scene, animationName, false, 0.0f, 1.0f, 0.0f, 1.0f);
        // The flag is cleared after the clip starts. It is set again once UtilityFunctions stops
        // reporting that clip as playing.
        SceneAnimationOver = false;
        while (UtilityFunctions.IsPlayingAnimation(scene, animationName))
        {
            yield return null;
        }
        SceneAnimationOver = true;
    }

	public void OpenTask()
	{
		SceneSingleton<UIManage>.Instance.OpenTaskInfo();
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_task", false);
	}

	public void OpenCardShop()
	{
		SceneSingleton<UIManage>.Instance.OpenLottery(false);
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_cardShop", false);
	}

	public void OpenMail()
    {
        SceneSingleton<UIManage>.Instance.OpenMail();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_mail", false);
    }

	public void OpenPassMode()
	{
		SceneSingleton<UIManage>.Instance.OpenChooseLevel(null);
    }

    public void OpenSettingView()
    {
        SceneSingleton<UIManage>.Instance.OpenSettingView();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_setting", false);
    }

    public void OpenAchievements()
    {
        SceneSingleton<UIManage>.Instance.OpenAchievement();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_achievement", false);
    }

    public void OpenDailyGift()
    {
        SceneSingleton<UIManage>.Instance.OpenDailyGift();
    }

    public void OpenChooseCards()
    {
        SceneSingleton<UIManage>.Instance.OpenChooseCards();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_cards", false);
    }

    public void OpenMoreGameView()
    {
        SceneSingleton<UIManage>.Instance.OpenMoreGameView();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_moreGameView_index:" + 1, false);
    }
    public void OpenChildrenDayGiftView()
    {
        SceneSingleton<UIManage>.Instance.OpenChildrenDayGiftView();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_OpenChildrenDayGiftView", false);
    }


    //点击左下角btn打开和关闭左边的btn列表的调用函数
    public void OnSwitchLeftBottomClicked()
    {
        // The target comes from the state before the toggle. An open panel slides back to x = 10,
        // and a closed one slides out by its own width, sizeDelta.x.
        float target = this.isLeftBottomShown ? 10f:this.leftBottom.sizeDelta.x;
        this.isLeftBottomShown = !this.isLeftBottomShown;
        this.leftBottom.DOAnchorPosX(target, 0.5f, false);
        // Sprite 0 and the second image mean open, and sprite 1 means closed. The arrow is turned
        // 180 degrees while closed.
        this.OpenLeftBtnImage.sprite = this.OpenLeftBtnSprites[isLeftBottomShown?0:1];
        this.OpenLeftBtnImage.SetNativeSize();
        this.OpenLeftBtnImage2.SetActive(isLeftBottomShown);
        LeftBtn.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, this.isLeftBottomShown ? 0 : 180);
        if (this.isLeftBottomShown)
        {
            this.leftBottomRedPoint.SetActive(false);
        }
        else
        {
            // Closing the panel recomputes every dot, so the left-bottom dot comes back if
            // achievements or mail are still unclaimed.
            this.SetRedPoint();
        }
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(isLeftBottomShown?"mainmenu_bottom_show":"mainmenu_bottom_hide", false);
        // Toggling the panel counts as activity for the idle check.
        MainMenuCheckIdle.resetTime();
    }

    public void OnNoticeClicked()
    {
        SceneSingleton<UIManage>.Instance.OpenNoticePanel();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_notice", false);
    }

    public void OnActivityClicked()
    {
        SceneSingleton<UIManage>.Instance.OpenActivity();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_activity", false);
    }
    public void OnMatchClicked()
    {
        SceneSingleton<UIManage>.Instance.OpenChooseMatch();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_match", false);
    }

    public void OnEndlesssTimingRankClicked()
    {
        SceneSingleton<UIManage>.Instance.OpenEndlessTimingRank();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_endless_timing_rank", false);
    }

    public void OnAdRewardClicked(){
        SceneSingleton<UIManage>.Instance.OpenAdRewardPanel();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_ad_reward", false);
    }

    public void PlayPvPUnlockAnimation(){
        // Plays once, without looping, whatever lock clip is current. A later PlayIdleAnimation or
        // another clip has to replace it.
        UtilityFunctions.PlayAnimation(scene, PvPUnlockAnimation , false, 0.0f, 1.0f, 0.0f, 1.0f);
    }
    public void PlayIdleAnimation()
    {
        // This always loops the full idle clip, whatever lock is set.
        UtilityFunctions.PlayAnimation(scene, idleAnim , true, 0.0f, 1.0f, 0.0f, 1.0f);
    }
}
