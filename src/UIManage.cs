/*
 * Manages a scene's menu UI. Each panel is instantiated from a serialized prefab the first time it
 * is needed, placed under one of three parents (this object, canvas2 or windows), cached in a
 * field, and then opened and closed through the private Show and Hide pair. Show and Hide keep
 * screenStack, an ordered list whose last entry is the topmost screen, and decide which screens
 * stay active: a normal screen hides everything active beneath it, while a window only hides a
 * window directly beneath it. Most Open methods register their matching Hide method as the
 * back-button action, and many first wait for a GameState handler request and build the panel in
 * its callback. Start creates the prompt box and picks the first screen from GameController's
 * shortcut, and a static pending-reward list carries rewards into the next instance.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Scene-scoped singleton; code outside and inside the class reaches it through
/// SceneSingleton&lt;UIManage&gt;.Instance, as ShowRewardWhenStart and ShowSelectBossView do.
/// </summary>
public class UIManage : SceneSingleton<UIManage>
{
    /// <summary>
    /// Static, so it outlives any one instance: ShowRewardWhenStart fills it when no usable
    /// instance exists, and ShowRewardsAuto, called from a later Start, shows and empties it.
    /// ShowRewardWhenStart assigns a new list rather than appending, so two pending calls keep only
    /// the later rewards.
    /// </summary>
    private static List<ResourceContent> rewardsToBeShown = new List<ResourceContent>();

    /// <summary>
    /// Panel prefabs, each instantiated once on first open; the parent is chosen in the matching
    /// Open method, not by the header groups in this list.
    /// </summary>
    [SerializeField]
    private GameObject fitCardPrefab;
    [SerializeField]
    private GameObject TaskPrefab;
    [SerializeField]
    private GameObject checkPointsReadyPrefab;
    [SerializeField]
    private GameObject GameBalancePrefab;
    [SerializeField]
    private GameObject chooseLevelPrefab;
    [SerializeField]
    private GameObject lotteryPrefab;
    [SerializeField]
    private GameObject mainMenuPrefab;
    [SerializeField]
    private GameObject ladderPrefab;
    [SerializeField]
    private GameObject ladder_shopPrefab;
    [SerializeField]
    private GameObject rankingPrefab;
    [SerializeField]
    private GameObject mailPrefab;
    [SerializeField]
    private GameObject achievementPanelPrefab;
    [SerializeField]
    private GameObject dailyGiftPrefab;
    [SerializeField]
    private GameObject renamePrefab;
    [SerializeField]
    private GameObject setPlayerIconPrefab;
    [SerializeField]
    private GameObject chooseCardsPrefab;
    [SerializeField]
    private GameObject chooseMatchPrefab;
    [SerializeField]
    private GameObject matchShopPrefab;
    [SerializeField]
    private GameObject endlessTimingRankPrefab;

    /// <summary>
    /// Parent for overlays such as the prompt box, award view, tutorial, notice, finger animation
    /// and level-up panels; some prefabs listed after this header are parented elsewhere, for
    /// example showCards and selectBossView under this object's transform.
    /// </summary>
    [Header("canvas2"), Space(5.0f)]
    public Transform canvas2;
    [SerializeField]
    private GameObject pormptBoxPrefab;
    [SerializeField]
    private GameObject showAwarPrefab;
    [SerializeField]
    private GameObject tutorialUIPrefab;
    [SerializeField]
    private GameObject upGradePlayerPrefab;
    [SerializeField]
    private GameObject upLevelPlayerPrefab;
    [SerializeField]
    private GameObject uplevelSuccessPrefab;
    [SerializeField]
    private GameObject consumableShopPrefab;
    [SerializeField]
    private GameObject strengthBuyViewPrefab;
    [SerializeField]
    private GameObject ladder_recordPrefab;
    [SerializeField]
    private GameObject noticePrefab;
    [SerializeField]
    private GameObject showCardsPrefab;
    [SerializeField]
    private GameObject cardMsgViewPrefab;
    [SerializeField]
    private GameObject selectBossViewPrefab;
    [SerializeField]
    private GameObject adRewardPrefab;

    /// <summary>
    /// Parent for window panels such as settings, player info, gem shop, hint, sign-in and cdkey.
    /// </summary>
    [Header("window"), Space(5.0f)]
    public Transform windows;
    [SerializeField]
    private GameObject settingViewPrefab;
    [SerializeField]
    private GameObject ladderDetailPrefab;
    [SerializeField]
    private GameObject coinsBuyViewPrefab;
    [SerializeField]
    private GameObject playerInfoPrefab;
    [SerializeField]
    private GameObject gemShopPrefab;
    [SerializeField]
    private GameObject fingerAnimationPrefab;
    [SerializeField]
    private GameObject levelStarBoxPrefab;
    [SerializeField]
    private GameObject hintViewPrefab;
    [SerializeField]
    private GameObject moreGameViewPrefab;
    [SerializeField]
    private GameObject specialGiftViewPrefab;
    [SerializeField]
    private GameObject coinsGiftViewPrefab;
    [SerializeField]
    private GameObject cardGiftViewPrefab;
    [SerializeField]
    private GameObject monthCardViewPrefab;
    [SerializeField]
    private GameObject childrenDayGiftPrefab;
    [SerializeField]
    private GameObject endlessRankViewPrefab;
    [SerializeField]
    private GameObject signinPrefab;
    [SerializeField]
    private GameObject cdkeyPrefab;
    [SerializeField]
    private GameObject activityPrefab;
    [SerializeField]
    private GameObject setSecretPrefab;

    /// <summary>
    /// Ease curve for the anchored-position tween in DoBackAnimation.
    /// </summary>
    public AnimationCurve curve1;
    public AnimationCurve curve2;

    /// <summary>
    /// Puts o at the end of screenStack, which is the top position. An existing entry for o is
    /// removed first, so each GameObject appears at most once and reopening a screen moves it to
    /// the top with the new Properties value. The break after Remove is required: the foreach
    /// enumerator would throw on its next step once the list has changed.
    /// </summary>
    public new void addObj(GameObject o, Properties p)
    {
        foreach (WindowProperties item in screenStack)
        {
            if (item.screen == o)
            {
                screenStack.Remove(item);
                break;
            }
        }
        WindowProperties wp = new WindowProperties();
        wp.screen = o;
        wp.properties = p;
        screenStack.Add(wp);
    }

    /// <summary>
    /// Removes the entry for o from screenStack. If o is missing from a non-empty stack, the error
    /// is logged when the loop reaches the last index, and the final Remove receives a fresh
    /// WindowProperties that belongs to no list, so nothing is removed. An empty stack skips the
    /// loop and logs nothing. Because Hide calls this, hiding a view that was never shown produces
    /// the error log.
    /// </summary>
    public void removeObj(GameObject o)
    {
        WindowProperties wp = new WindowProperties();
        for (int i = 0; i < screenStack.Count; i++)
        {
            if (screenStack[i].screen == o)
            {
                wp = screenStack[i];
                break;
            }
            else if (i == screenStack.Count - 1)
            {
                DebugUtil.Error("removeObj ERROR");
            }
        }
        screenStack.Remove(wp);
    }

    #region Unity life cycle
    protected override void Awake()
    {
        base.Awake();
        // The UI reset runs only when GameController reports that the camera needs resetting; the
        // analytic data is sent on every Awake.
        if (Singleton<GameController>.Instance.NeedResetCamera)
        {
            Utility.ResetUI();
        }
        Singleton<GameState>.Instance.SendMiscDataAnalyticDatas();
    }

    /// <summary>
    /// Every branch below opens the main menu, so mainMenu and mainMenuScript exist once Start
    /// returns; methods such as OpenAchievementCallback and SetChooseLevel rely on that.
    /// </summary>
    void Start()
    {
        // Created before any branch because notices, offline prompts and the quit dialog all go
        // through promptBoxScript.
        CreatePromptBoxDialog();
        // The first screen depends on GameController.CurrentShotcut; each shortcut branch sets it
        // back to None, so a shortcut applies to one Start only.
        if (GameController.CurrentShotcut == GameController.MainMenuShotcut.GoPveExit)
        {
            // OpenMainMenu(false) creates the main menu inactive and records it on the stack, so
            // the level chooser opens above it; since the menu is inactive, SetChooseLevel does
            // not wait for its scene animation.
            OpenMainMenu(false);
            // Difficulty 0 with region and sub index -1, the same values the parameterless
            // OpenChooseLevel passes, and no hide callback.
            EntranceCallback(0, -1, -1, null);
            GameController.CurrentShotcut = GameController.MainMenuShotcut.None;
        }
        else if (GameController.CurrentShotcut == GameController.MainMenuShotcut.Go2Balance)
        {
            Singleton<CustomSequenceManager>.Instance.CustomSequenceEventOccurred("TE_Ready_To_GameBalance");
            OpenMainMenu(false);
            // OpenGameBalance creates the panel and sets gameBalanceScript, which the next line
            // needs.
            OpenGameBalance();
            gameBalanceScript.SetInfo();
            GameController.CurrentShotcut = GameController.MainMenuShotcut.None;
        }
        else if (GameController.CurrentShotcut == GameController.MainMenuShotcut.Go2PvpConfig)
        {
            OpenMainMenu(false);
            // The ladder is created and set up with isWin false, then added with addObj rather
            // than Show, so it sits beneath the equip-card view opened next and that view's Show
            // hides it if it is active.
            EnsureLadderGameObject(false);
            addObj(ladder, Properties.normal);
            SceneSingleton<BackButtonManager>.Instance.SetBackButtonAction(HideLadder);//无法直接指向HidePvpConfig，因为HidePvpConfig只会隐藏ladderConfigView,现在需要UIManage去隐藏整个ladder UI。
            OpenBossEquipCardView();
            GameController.CurrentShotcut = GameController.MainMenuShotcut.None;
        }
        else
        {
            // Normal entry: the main menu is shown, then nothing else happens until the meta event
            // TutorialSequencePvPShop exists. Pending rewards win over the notice, so at most one
            // of the two opens per Start.
            OpenMainMenu(true);
            if (!Singleton<GameController>.Instance.MetaEventsHandler.DoesMetaEventExist("TutorialSequencePvPShop")) return;
            if (ShowRewardsAuto()) return;

            // OpenNoticePanelCallback sets HaveShownNotice, so once the notice has been shown this
            // branch is skipped. The sign-in view is closed first so it is not left open together
            // with the notice.
            if (!Singleton<GameController>.Instance.HaveShownNotice &&
                Singleton<GameState>.Instance.mailHandle.HaveNotice &&
                Singleton<GameController>.Instance.MetaEventsHandler.DoesMetaEventExist("TutorialSequencePvPShop"))
            {
                HideSigninView();
                OpenNoticePanelCallback(true);
            }
        }
    }
    #endregion

    /// <summary>
    /// Both flags are passed on every open, not only on creation, so a reused panel picks up the
    /// new values before it is shown as a normal screen. The TE_FitCards tutorial event fires only
    /// when weldarixOrBoss is true.
    /// </summary>
    public void OpenFitCard(bool showPlayBtn, bool weldarixOrBoss = true)
    {
        if (UtilityFunctions.IsNull(fitCard))
        {
            fitCard = NewGameObject(fitCardPrefab, transform);
            fitCardsScript = fitCard.GetComponent<FitCards>();
        }
        fitCardsScript.SetWeldarixOrBoss(weldarixOrBoss);
        fitCardsScript.SetShowPlayBtn(showPlayBtn);
        Show(fitCard, Properties.normal, HideFitCard);
        if (weldarixOrBoss)
        {
            Singleton<CustomSequenceManager>.Instance.CustomSequenceEventOccurred("TE_FitCards");
        }
    }

    public void HideFitCard()
    {
        if (fitCard == null) return;
        // Passing the same delegate that OpenFitCard registered lets the back-button manager
        // remove exactly that action; every Hide method below follows this pairing.
        Hide(fitCard, HideFitCard);
    }

    public void OpenActivity()
    {
        // The page opens only from the handler's callback, after the activity state request
        // returns.
        Singleton<GameState>.Instance.ActivityHandle.GetActivityState(OpenActivityCallback);
    }

    private void OpenActivityCallback(bool success)
    {
        if (activityPage == null)
        {
            // Parented under windows, but shown as a normal screen, so it hides every active
            // screen beneath it rather than overlaying them.
            activityPage = Instantiate(activityPrefab);
            activityPage.transform.SetParent(windows);
            Utility.ResetRectTransform(activityPage);
        }
        Show(activityPage, Properties.normal, HideActivity);
    }
    public void HideActivity()
    {
        if (activityPage == null) return;
        Hide(activityPage, HideActivity);
    }

    public void OpenChooseMatch()
    {
        if (UtilityFunctions.IsNull(chooseMatchView))
        {
            chooseMatchView = NewGameObject(chooseMatchPrefab, transform);
        }
        Show(chooseMatchView, Properties.normal, HideChooseMatch);
    }
    /// <summary>
    /// Closing goes through OpenMainMenu(true) instead of Hide: the main menu becomes the top
    /// screen and Show hides every active screen below it, including this one, while this view's
    /// entry stays in screenStack.
    /// </summary>
    public void HideChooseMatch() { OpenMainMenu(true); }

    public void OpenMatchShop()
    {
        if (UtilityFunctions.IsNull(matchShopView))
        {
            matchShopView = NewGameObject(matchShopPrefab, transform);
        }
        Show(matchShopView, Properties.normal, HideMatchShop);
    }

    public void HideMatchShop()
    {
        if (UtilityFunctions.IsNull(matchShopView))
        {
            return;
        }
        Hide(matchShopView, HideMatchShop);
    }

    public void OpenEndlessTimingRank()
    {
        EndlessRankType endlessRankType;
        // The rank id is fixed at 0; if GameDataEndlessRankRewards has no type for it, the method
        // does nothing.
        int id = 0;
        if (GameDataEndlessRankRewards.GetEndlessRankType(id, out endlessRankType))
        {
            Singleton<GameState>.Instance.classicHandler.GetEndlessTimingRank(id, (success, myRank, entry, tops) =>
                {
                    // A failed rank request also does nothing: no panel and no prompt appear.
                    if (success)
                    {
                        if (UtilityFunctions.IsNull(endlessTimingRankView))
                        {
                            endlessTimingRankView = NewGameObject(endlessTimingRankPrefab, transform);
                        }
                        // The view is refilled from the latest response on every open, not only
                        // when it is first created.
                        endlessTimingRankView.GetComponent<UI_EndlessTimingRank>().SetRankinfo(endlessRankType, myRank, entry, tops);
                        Show(endlessTimingRankView, Properties.normal, HideEndlessTimingRank);
                    }
                }
            );
        }
    }

    public void HideEndlessTimingRank()
    {
        if (UtilityFunctions.IsNull(endlessTimingRankView))
        {
            return;
        }
        Hide(endlessTimingRankView, HideEndlessTimingRank);
    }

    public void OpenAdRewardPanel()
    {
        if (UtilityFunctions.IsNull(adRewardView))
        {
            adRewardView = NewGameObject(adRewardPrefab, canvas2);
        }
        // Opened as a window under canvas2, so only a window directly beneath it is hidden and the
        // normal screen underneath stays visible.
        Show(adRewardView, Properties.window, HideAdRewardPanel);
    }

    public void HideAdRewardPanel()
    {
        if (UtilityFunctions.IsNull(adRewardView))
        {
            return;
        }
        Hide(adRewardView, HideAdRewardPanel);
    }

    public void OpenPlayerInfo()
    {
        if (playerInfo == null)
        {
            playerInfo = NewGameObject(playerInfoPrefab, windows);
            playerInfoScript = playerInfo.GetComponent<UI_PlayerInfo>();
        }
        Show(playerInfo, Properties.window, HidePlayerInfo);
        // The TE_IntoChar event fires on every open, after Show has made the window active.
        Singleton<CustomSequenceManager>.Instance.CustomSequenceEventOccurred("TE_IntoChar");
    }

    public void HidePlayerInfo()
    {
        if (playerInfo == null) return;
        Hide(playerInfo, HidePlayerInfo);
    }

    public delegate void TaskOpendeEvent();
    /// <summary>
    /// Raised from OpenTaskViewCallback just before the task panel is shown, and only after a
    /// successful main-task request.
    /// </summary>
    public event TaskOpendeEvent TaskOpendeListener;

    public void OpenTaskInfo()
    {
        Singleton<GameState>.Instance.TaskManager.GetMainTask(OpenTaskViewCallback);
    }

    private void OpenTaskViewCallback(bool success)
    {
        // A failed main-task request leaves the UI unchanged.
        if (!success) return;
        if (UtilityFunctions.IsNull(TaskPanel))
        {
            TaskPanel = NewGameObject(TaskPrefab, transform);
            TaskUIScript = TaskPanel.GetComponent<TaskUI>();
        }
        if (TaskOpendeListener != null) TaskOpendeListener();
        Show(TaskPanel, Properties.normal, HideTaskInfo);
    }

    public void HideTaskInfo()
    {
        if (UtilityFunctions.IsNull(TaskPanel)) return;
        Hide(TaskPanel, HideTaskInfo);
    }

    public void OpenAchievement()
    {
        // The panel opens only from the callback, once the achievements request returns.
        AchievementManager.Instance.GetAchievements(OpenAchievementCallback);
    }

    public void OpenAchievementCallback(bool success)
    {
        if (!success) return;
        if (UtilityFunctions.IsNull(achievementPanel))
        {
            achievementPanel = NewGameObject(achievementPanelPrefab, transform);
            achievementPanelScrpit = achievementPanel.GetComponent<AchievementList>();
        }
        // Clears the unclaimed-achievement flag and refreshes the main menu's red point before
        // showing; mainMenuScript is available because Start always opens the main menu.
        Singleton<GameState>.Instance.ShowUnclaimAchievement = false;
        mainMenuScript.SetRedPoint();
        Show(achievementPanel, Properties.window, HideAchievement);
    }

    public void HideAchievement()
    {
        if (UtilityFunctions.IsNull(achievementPanel)) return;
        Hide(achievementPanel, HideAchievement);
    }


    //Go to CheckPointsReady Window
    public void OpenCheckPointsReady(bool isPve, bool isEndless = false, System.Action OpenEndlessReadyCallback = null)
    {
        // One panel serves PvE level info, PvE endless and PvP info. Unlike most views, it is
        // shown without a back action, so the back button keeps whatever action was registered
        // before it.
        if (UtilityFunctions.IsNull(checkPointsReady))
        {
            checkPointsReady = NewGameObject(checkPointsReadyPrefab, transform);
            checkPointScript = checkPointsReady.GetComponent<UI_CheckpointsReady>();
        }
        if (isPve)
        {
            if (isEndless)
            {
                // The endless path returns before Show because EndlessEnter answers through a
                // callback; the panel is shown from that callback, which is EndlessReadyCallback
                // unless the caller supplies its own.
                System.Action cb = OpenEndlessReadyCallback ?? EndlessReadyCallback;
                // The level argument is element 1 of pveHandler.SelectLevel plus one: with
                // SelectLevel[1] equal to 4, EndlessEnter receives 5.
                Singleton<GameState>.Instance.classicHandler.EndlessEnter(cb,
                    Singleton<GameState>.Instance.pveHandler.SelectLevel[1] + 1);
                return;
            }
            else
            {
                checkPointScript.SetLevelInfo();
            }
        }
        else
        {
            checkPointScript.SetPVPInfo();
        }
        Show(checkPointsReady, Properties.normal);
    }

    /// <summary>
    /// Default continuation for the endless path of OpenCheckPointsReady; checkPointScript was
    /// created there before EndlessEnter was called.
    /// </summary>
    public void EndlessReadyCallback()
    {
        checkPointScript.SetEndlessInfo();
        Show(checkPointsReady, Properties.normal);
    }

    /// <summary>
    /// Same creation as OpenCheckPointsReady, then the panel is set up for the given match type and
    /// shown with no back action.
    /// </summary>
    public void OpenCheckPointsReady_Match(MatchType type)
    {
        if (UtilityFunctions.IsNull(checkPointsReady))
        {
            checkPointsReady = NewGameObject(checkPointsReadyPrefab, transform);
            checkPointScript = checkPointsReady.GetComponent<UI_CheckpointsReady>();
        }
        checkPointScript.SetMatchInfo(type);
        Show(checkPointsReady, Properties.normal);
    }

    /// <summary>
    /// Opening the equip-card setup counts toward the set-PvP-defense task: the task is advanced
    /// only if it exists and is not yet completed.
    /// </summary>
    public void OpenBossEquipCardView()
    {
        if (UtilityFunctions.IsNull(checkPointsReady))
        {
            checkPointsReady = NewGameObject(checkPointsReadyPrefab, transform);
            checkPointScript = checkPointsReady.GetComponent<UI_CheckpointsReady>();
        }
        Task setPvpDefenseTask = Singleton<GameState>.Instance.TaskManager.HaveSetPvpDefenseTask();
        if (setPvpDefenseTask != null && !setPvpDefenseTask.IsCompleted)
        {
            Singleton<GameState>.Instance.TaskManager.UpdateProgress(setPvpDefenseTask);
        }
        checkPointScript.SetEquipCard();
        Show(checkPointsReady, Properties.normal);
    }

    public void HideCheckPointsReady()
    {
        if (UtilityFunctions.IsNull(checkPointsReady)) return;
        // Uses the Hide overload without a back action, matching the Show calls above that
        // register none.
        Hide(checkPointsReady);
    }

    public void OpenConsumablesShop(ConsumableType type)
    {
        if (UtilityFunctions.IsNull(consumableShopPanel))
        {
            consumableShopPanel = NewGameObject(consumableShopPrefab, canvas2);
        }
        // The script is checked separately from the panel, so it is fetched again whenever the
        // cached script is null even though the panel exists.
        if (UtilityFunctions.IsNull(consumableShopScript))
        {
            consumableShopScript = consumableShopPanel.GetComponent<UI_CheckpointsReady_SetItem_SetBuyWindow>();
        }
        Show(consumableShopPanel, Properties.window, HideConsumablesShop);
        // SetInfo runs after Show, so the consumable type is applied to an already active window.
        consumableShopScript.SetInfo(type);
    }

    public void HideConsumablesShop()
    {
        if (UtilityFunctions.IsNull(consumableShopPanel)) return;
        Hide(consumableShopPanel, HideConsumablesShop);
    }

    public void OpenMailCallback(bool result)
    {
        // A failed mail-list request shows the offline prompt instead of the mail window.
        if (result)
        {
            if (mail == null)
            {
                mail = Instantiate(mailPrefab);
                mail.transform.SetParent(transform);
                mailScript = mail.GetComponent<UI_Mail>();
                Utility.ResetRectTransform(mail);
            }
            Show(mail, Properties.window, HideMail);
        }
        else
        {
            OpenPromptBoxOffLine();
        }
    }

    public void OpenMail()
    {
        Singleton<GameState>.Instance.mailHandle.GetMailList(OpenMailCallback);
    }

    public void HideMail()
    {
        if (mail == null) return;
        Hide(mail, HideMail);
    }

    public void OpenDailyGift()
    {
        Singleton<GameState>.Instance.dailyGiftHandle.GetDailyGift(OpenDailyGiftCallBack);
    }

    /// <summary>
    /// Offline shows the offline prompt. Online without a successful claim shows a notice whose
    /// text key is UI.Daily.Prompt. followed by the enum name of result, with the wait time as its
    /// parameter, and logs a failure event. A successful claim shows the award view.
    /// </summary>
    public void OpenDailyGiftCallBack(bool online, DailyGiftHandle.DailyGiftResult result, bool needShowDailyGiftView)
    {
        if (online)
        {
            if (result != DailyGiftHandle.DailyGiftResult.claimSuccessfully)
            {
                int seconds = Singleton<GameState>.Instance.dailyGiftHandle.GetWaitSeconds();
                // Formats the wait as hours:minutes:seconds with two-digit fields: 3725 seconds
                // gives 3725 / 3600 = 1, 3725 / 60 % 60 = 2 and 3725 % 60 = 5, so 01:02:05. Hours
                // are not wrapped, so 100 hours or more prints three digits.
                string waitTime = (seconds / 3600).ToString("D2") + ":" + (seconds / 60 % 60).ToString("D2") + ":" + (seconds % 60).ToString("D2");
                string ok = "UI.Common.OK".Translate();
                string notice = "UI.Common.Notice".Translate();
                promptBoxScript.Show(notice, Translatable.GetTranslationWithParameter("UI.Daily.Prompt." + result, waitTime, false), ok, null);
                SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_gift_fail");
            }
            else
            {
                SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("mainmenu_gift_succeed");
                // The cast gives both branches of the conditional the type System.Action, so null
                // can be passed when the daily gift window is not wanted; otherwise the window
                // opens as the award view's callback.
                ShowAward(Singleton<GameState>.Instance.dailyGiftHandle.rewardData, needShowDailyGiftView ? NeedShowDailyGiftView : (System.Action)null);
            }
        }
        else
        {
            OpenPromptBoxOffLine();
        }
    }

    public void NeedShowDailyGiftView()
    {
        if (dailyGift == null)
        {
            dailyGift = Instantiate(dailyGiftPrefab);
            dailyGift.transform.SetParent(transform);
            dailyGiftScript = dailyGift.GetComponent<UI_DailyGift>();
            Utility.ResetRectTransform(dailyGift);
        }
        Show(dailyGift, Properties.window, HideDailyGidtView);
    }

    public void HideDailyGidtView()
    {
        if (dailyGift == null) return;
        Hide(dailyGift, HideDailyGidtView);
    }

    /// <summary>
    /// Start's Go2Balance branch depends on this method setting gameBalanceScript.
    /// </summary>
    public void OpenGameBalance()
    {
        if (GameBalance == null)
        {
            GameBalance = Instantiate(GameBalancePrefab);
            GameBalance.transform.SetParent(transform);
            Utility.ResetRectTransform(GameBalance);
            gameBalanceScript = GameBalance.GetComponent<UI_GameBalance>();
        }
        Show(GameBalance, Properties.normal, HideGameBalance);
    }


    public void HideGameBalance()
    {
        if (GameBalance == null) return;
        Hide(GameBalance, HideGameBalance);
    }

    #region Open and Hide chooseLevel
    private void EntranceCallback(int difficulty, int regionIndex, int subIndex, System.Action HideCheckpointReadyCallback)
    {
        // StartCoroutine runs SetChooseLevel at once up to its first yield, so when no wait is
        // needed the chooser is already shown before the hide callback runs; otherwise the
        // callback runs first and the chooser appears on a later frame.
        StartCoroutine(SetChooseLevel(difficulty, regionIndex, subIndex));
        if (HideCheckpointReadyCallback != null) HideCheckpointReadyCallback();
    }

    /// <summary>
    /// Waits one frame at a time while the main menu is active and its scene animation is
    /// unfinished; an inactive main menu skips the wait. It then shows the chooser, sets the
    /// mission, re-enables clicks on the main menu and fires TE_ChooseLevel.
    /// </summary>
    public System.Collections.IEnumerator SetChooseLevel(int difficulty, int regionIndex, int subIndex)
    {
        if (mainMenu.activeSelf)
        {
            while (!mainMenuScript.SceneAnimationOver) yield return null;
        }
        if (chooseLevel == null)
        {
            chooseLevel = Instantiate(chooseLevelPrefab);
            chooseLevel.transform.SetParent(transform);
            Utility.ResetRectTransform(chooseLevel);
            chooseLevelScript = chooseLevel.GetComponent<UI_ChooseLevel>();
        }
        Show(chooseLevel, Properties.normal, HideChooseLevel);
        chooseLevelScript.SetMissionWithInfo(difficulty, regionIndex, subIndex);
        mainMenuScript.allowToClick = true;
        Singleton<CustomSequenceManager>.Instance.CustomSequenceEventOccurred("TE_ChooseLevel");
    }

    /// <summary>
    /// Opens the chooser with difficulty 0 and region and sub index -1.
    /// </summary>
    public void OpenChooseLevel(System.Action HideCheckpointReadyCallback = null)
    {
        OpenChooseLevel(0, -1, -1, HideCheckpointReadyCallback);
    }
    public void OpenChooseLevel(int difficult, int regionIndex, int subIndex, System.Action HideCheckpointReadyCallback = null)
    {
        // The chooser opens only after pveHandler.Entrance calls back; the callback's own argument
        // is not used.
        Singleton<GameState>.Instance.pveHandler.Entrance((callback) =>
            {
                EntranceCallback(difficult, regionIndex, subIndex, HideCheckpointReadyCallback);
            }
        );
    }

    public void HideChooseLevel()
    {
        // Returns to the main menu the same way HideChooseMatch does, leaving the chooser's entry
        // in screenStack under the main menu.
        OpenMainMenu(true);
    }
    #endregion

    #region settingView
    public void OpenSettingView()
    {
        if (UtilityFunctions.IsNull(settingView))
        {
            settingView = NewGameObject(settingViewPrefab, windows);
            SettingViewScript = settingView.GetComponent<SettingView>();
        }
        // Opened as a window under the windows parent with HideSettingView as the back action.
        Show(settingView, Properties.window, HideSettingView);
    }

    public void HideSettingView()
    {
        if (UtilityFunctions.IsNull(settingView))
        {
            return;
        }
        Hide(settingView, HideSettingView);
    }
    #endregion

    #region renameView
    public void OpenRenameView()
    {
        if (UtilityFunctions.IsNull(renameView))
        {
            renameView = NewGameObject(renamePrefab, transform);
            renameViewScript = renameView.GetComponent<RenameView>();
        }
        // Shown as a window, so the normal screen underneath stays active.
        Show(renameView, Properties.window, HideRenameView);
    }

    public void HideRenameView()
    {
        if (UtilityFunctions.IsNull(renameView)) return;
        Hide(renameView, HideRenameView);
    }
    #endregion
    #region playerIconView
    public void OpenPlayerIconView()
    {
        if (UtilityFunctions.IsNull(playerIconView))
        {
            playerIconView = NewGameObject(setPlayerIconPrefab, transform);
        }
        Show(playerIconView, Properties.window, HidePlayerIconView);
    }

    public void HidePlayerIconView()
    {
        if (UtilityFunctions.IsNull(playerIconView))
        {
            return;
        }
        Hide(playerIconView, HidePlayerIconView);
    }
    #endregion

    #region secretView
    public void OpenSetSecretView()
    {
        if (UtilityFunctions.IsNull(setSecretView))
        {
            setSecretView = NewGameObject(setSecretPrefab, windows);
        }
        // Created under windows, then shown as a window.
        Show(setSecretView, Properties.window, HideSetSecretView);
    }

    public void HideSetSecretView()
    {
        if (UtilityFunctions.IsNull(setSecretView))
        {
            return;
        }
        Hide(setSecretView, HideSetSecretView);
    }
    #endregion

    #region lotteryView
    public void OpenLottery(bool NotCheckNetWork = false)
    {
        if (lottery == null)
        {
            lottery = Instantiate(lotteryPrefab);
            lottery.transform.SetParent(transform);
            Utility.ResetRectTransform(lottery);
            lotteryScript = lottery.GetComponent<UI_Lottery>();
        }
        // Shown as a normal screen, hiding the main menu and any other active screen beneath it.
        Show(lottery, Properties.normal, HideLottery);
    }
    public void HideLottery()
    {
        if (lottery == null) return;
        Hide(lottery, HideLottery);
    }
    #endregion

    #region showCard
    public void OpenShowCards(List<string> cards, bool isCardDeal = false)
    {
        if (showCards == null)
        {
            showCards = Instantiate(showCardsPrefab);
            showCards.transform.SetParent(transform);
            Utility.ResetRectTransform(showCards);
            // After the RectTransform reset, the panel is moved 10 units back along local z; this
            // offset is applied once, when the panel is created.
            showCards.transform.localPosition += new Vector3(0, 0, -10);
            showCardsScript = showCards.GetComponent<ShowCards>();
        }
        Show(showCards, Properties.window, HideShowCards);
        // The card list and deal flag are applied after Show on every open.
        showCardsScript.SetShowCardsView(cards, isCardDeal);
    }

    public void HideShowCards()
    {
        if (showCards == null) return;
        Hide(showCards, HideShowCards);
    }
    #endregion
    #region Ladder
    public void OpenLadder(System.Action HideCheckpointReadyCallback = null)
    {
        // The PvP info callback's argument is not read: it always continues with success true and
        // winLastGame false.
        Singleton<GameState>.Instance.ArenaOffice.RequestPVPInfos((callback) =>
            {
                OpenLadderCallback(true, false, HideCheckpointReadyCallback);
            }
        );
    }
    /// <summary>
    /// Entry after a PvP match result: skips the server request and passes the win flag through to
    /// the ladder's SetInfo.
    /// </summary>
    public void OpenLadderAfterPVPGameBalance(bool win)
    {
        OpenLadderCallback(true, win, null);
    }
    private void OpenLadderCallback(bool success, bool winLastGame, System.Action HideCheckpointReadyCallback)
    {
        // As in EntranceCallback, the coroutine runs at once up to its first yield, so the hide
        // callback may run before or after the ladder is shown.
        StartCoroutine(OpenLadderSequence(winLastGame));
        if (HideCheckpointReadyCallback != null) HideCheckpointReadyCallback();
    }

    /// <summary>
    /// Waits frame by frame for the main menu's scene animation only when the main menu is active,
    /// then shows the ladder and re-enables clicks on the main menu.
    /// </summary>
    private System.Collections.IEnumerator OpenLadderSequence(bool winLastGame)
    {
        if (mainMenu.activeSelf)
        {
            while (!mainMenuScript.SceneAnimationOver) yield return null;
        }
        EnsureLadderGameObject(winLastGame);
        Show(ladder, Properties.normal, HideLadder);
        mainMenuScript.allowToClick = true;
    }

    /// <summary>
    /// Creates the ladder and its script only when missing, but always calls SetInfo, so every path
    /// into the ladder refreshes it with the given win flag.
    /// </summary>
    private void EnsureLadderGameObject(bool isWin)
    {
        if (ladder == null)
        {
            ladder = NewGameObject(ladderPrefab, transform);
        }
        if (ladderScript == null)
        {
            ladderScript = ladder.GetComponent<UI_Ladder>();
        }
        ladderScript.SetInfo(isWin);
    }

    public void HideLadder()
    {
        // Leaves the ladder through the main menu, which hides it by becoming the top normal
        // screen.
        OpenMainMenu(true);
    }

    public void OpenLadderRecords()
    {
        // The overload taking a bool is passed as the callback, so the records view opens once the
        // request returns.
        Singleton<GameState>.Instance.ArenaOffice.RequestRecords(OpenLadderRecords);
    }

    public void OpenLadderRecords(bool success)
    {
        if (UtilityFunctions.IsNull(ladder_record))
        {
            ladder_record = NewGameObject(ladder_recordPrefab, canvas2);
        }
        // SetInfo runs on every open, so the record list reflects the latest request.
        ladder_record.GetComponent<UI_Ladder_Record>().SetInfo();
        Show(ladder_record, Properties.normal, HideLadderRecords);
    }

    public void HideLadderRecords()
    {
        if (UtilityFunctions.IsNull(ladder_record)) return;
        Hide(ladder_record, HideLadderRecords);
    }
    #endregion
    #region showPrompt
    public void OpenPromptBoxOffLine()
    {
        // Uses the prompt box created in Start, so it must not be called before Start has run.
        promptBoxScript.OffLine();
    }

    private void Exit()
    {
        promptBox.SetActive(false);
    }
    #endregion
    #region strenghtBuyView
    public void OpenStrengthBuyView()
    {
        if (UtilityFunctions.IsNull(strengthBuyView))
        {
            strengthBuyView = NewGameObject(strengthBuyViewPrefab, canvas2);
        }
        // Shown as a window under canvas2, with HideStrengthView as the back action.
        Show(strengthBuyView, Properties.window, HideStrengthView);
    }

    public void HideStrengthView()
    {
        if (UtilityFunctions.IsNull(strengthBuyView))
        {
            return;
        }
        Hide(strengthBuyView, HideStrengthView);
    }
    #endregion
    #region coinsBuyView
    public void OpenCoinsBuyView()
    {
        if (coinsBuyView == null)
        {
            coinsBuyView = Instantiate(coinsBuyViewPrefab);
            coinsBuyView.transform.SetParent(windows);
            Utility.ResetRectTransform(coinsBuyView);
        }
        // Created under windows and shown as a window.
        Show(coinsBuyView, Properties.window, HideCoinsBuyView);
    }

    public void HideCoinsBuyView()
    {
        if (coinsBuyView == null) return;
        Hide(coinsBuyView, HideCoinsBuyView);
    }
    #endregion
    #region LadderShopView
    public void OpenLadder_Shop()
    {
        if (UtilityFunctions.IsNull(ladder_shop))
        {
            ladder_shop = NewGameObject(ladder_shopPrefab, transform);
            ladderShopScript = ladder_shop.GetComponent<UI_Laddder_shop>();
        }
        // Shown as a normal screen, hiding the ladder or main menu beneath it.
        Show(ladder_shop, Properties.normal, HideLadder_Shop);
    }

    public void HideLadder_Shop()
    {
        if (UtilityFunctions.IsNull(ladder_shop)) return;
        Hide(ladder_shop, HideLadder_Shop);
    }
    #endregion
    #region RankingView
    public void OpenRanking(bool requestData = true)
    {
        // With requestData false the server request is skipped and the view opens at once through
        // the callback with success true.
        if (requestData)
        {
            Singleton<GameState>.Instance.ArenaOffice.RequestRanking(OpenRankingCallback);
        }
        else
        {
            OpenRankingCallback(true);
        }
    }

    public delegate void OpenRankDialogEvent();
    /// <summary>
    /// Raised on every successful ranking open, before the view is created or shown.
    /// </summary>
    public event OpenRankDialogEvent OpenRankDialogListener;
    private void OpenRankingCallback(bool success)
    {
        // A failed ranking request shows nothing.
        if (success)
        {
            if (OpenRankDialogListener != null) OpenRankDialogListener();
            if (UtilityFunctions.IsNull(ranking))
            {
                ranking = NewGameObject(rankingPrefab, transform);
                rankingScript = ranking.GetComponent<UI_Ranking>();
            }
            Show(ranking, Properties.normal, HideRanking);
        }
    }

    public void HideRanking()
    {
        if (UtilityFunctions.IsNull(ranking)) return;
        Hide(ranking, HideRanking);
    }

    public void OpenRankingPlayerInfo(bool canfight, RankingPlayerInfo info)
    {
        if (UtilityFunctions.IsNull(ladderDetail))
        {
            ladderDetail = NewGameObject(ladderDetailPrefab, windows);
            detailScript = ladderDetail.GetComponent<UI_DetailInfo>();
        }
        // The player info and whether a fight may be started are applied before Show on every
        // open.
        ladderDetail.GetComponent<UI_DetailInfo>().SetInfo(canfight, info);
        Show(ladderDetail, Properties.window, HideRankingPlayerInfo);
    }

    public void HideRankingPlayerInfo()
    {
        if (UtilityFunctions.IsNull(ladderDetail)) return;
        Hide(ladderDetail, HideRankingPlayerInfo);
    }
    #endregion

    #region noticePanel
    public void OpenNoticePanel()
    {
        // The panel opens only from the callback of the notice request.
        Singleton<GameState>.Instance.mailHandle.TryGetNotice(OpenNoticePanelCallback);
    }

    /// <summary>
    /// 若返回真，表示成功获取notice并弹出界面，若返回假，表示无需展示，上层gameobject须关闭
    /// </summary>
    public void OpenNoticePanelCallback(bool success)
    {
        // Nothing opens on failure or while a custom sequence is active.
        if (!success) return;
        if (Singleton<CustomSequenceManager>.Instance.IsCustomSequenceActive()) return;
        if (UtilityFunctions.IsNull(noticePanel))
        {
            noticePanel = NewGameObject(noticePrefab, canvas2);
        }
        // Set before Show, and it makes Start skip its notice branch on later loads.
        Singleton<GameController>.Instance.HaveShownNotice = true;
        Show(noticePanel, Properties.window, HideNoticePanel);
    }

    public void HideNoticePanel()
    {
        if (UtilityFunctions.IsNull(noticePanel)) return;
        Hide(noticePanel, HideNoticePanel);
    }
    #endregion

    #region moreGameView
    public void OpenMoreGameView()
    {
        if (UtilityFunctions.IsNull(moreGameView))
        {
            moreGameView = NewGameObject(moreGameViewPrefab, windows);
            Utility.ResetRectTransform(moreGameView);
            moreGameViewScript = moreGameView.GetComponent<UI_MoreGameView>();
        }
        // SetView runs on every open, not only on creation, so the content is rebuilt each time;
        // the gift, month-card and endless-rank views below follow the same pattern.
        moreGameViewScript.SetView();
        Show(moreGameView, Properties.window, HideMoreGameView);
    }

    public void HideMoreGameView()
    {
        if (UtilityFunctions.IsNull(moreGameView))
        {
            return;
        }
        Hide(moreGameView, HideMoreGameView);
    }
    #endregion

    #region specialGiftView
    public void OpenSpecialGiftView()
    {
        if (UtilityFunctions.IsNull(specialGiftView))
        {
            specialGiftView = NewGameObject(specialGiftViewPrefab, windows);
            Utility.ResetRectTransform(specialGiftView);
            specialGiftViewScript = specialGiftView.GetComponent<UI_SpecialGiftView>();
        }
        specialGiftViewScript.SetView();
        Show(specialGiftView, Properties.window, HideSpecialGiftView);
    }

    public void HideSpecialGiftView()
    {
        if (UtilityFunctions.IsNull(specialGiftView))
        {
            return;
        }
        Hide(specialGiftView, HideSpecialGiftView);
    }
    #endregion

    #region childrensDayGiftView
    public void OpenChildrenDayGiftView()
    {
        if (UtilityFunctions.IsNull(childrenDayGiftView))
        {
            childrenDayGiftView = NewGameObject(childrenDayGiftPrefab, windows);
            Utility.ResetRectTransform(childrenDayGiftView);
            childrenDayGiftViewScript = childrenDayGiftView.GetComponent<UI_ChildrenDayGiftView>();
        }
        childrenDayGiftViewScript.SetView();
        Show(childrenDayGiftView, Properties.window, HideChildrenDayGiftView);
    }

    public void HideChildrenDayGiftView()
    {
        if (UtilityFunctions.IsNull(childrenDayGiftView))
        {
            return;
        }
        Hide(childrenDayGiftView, HideChildrenDayGiftView);
    }
    #endregion

    #region coinsGiftView
    /// <summary>
    /// The success callback and the three cost values are forwarded to the view on every open; they
    /// default to null and 0.
    /// </summary>
    public void OpenCoinsGiftView(System.Action<int, int> successCallback = null, int cost = 0, int coinCost = 0, int gemCost = 0)
    {
        if (UtilityFunctions.IsNull(coinsGiftView))
        {
            coinsGiftView = NewGameObject(coinsGiftViewPrefab, windows);
            Utility.ResetRectTransform(coinsGiftView);
            coinsGiftViewScript = coinsGiftView.GetComponent<UI_CoinsGiftView>();
        }
        coinsGiftViewScript.SetView(successCallback, cost, coinCost, gemCost);
        Show(coinsGiftView, Properties.window, HideCoinsGiftView);
    }

    public void HideCoinsGiftView()
    {
        if (UtilityFunctions.IsNull(coinsGiftView))
        {
            return;
        }
        Hide(coinsGiftView, HideCoinsGiftView);
    }
    #endregion

    #region cardGiftView
    public void OpenCardGiftView()
    {
        if (UtilityFunctions.IsNull(cardGiftView))
        {
            cardGiftView = NewGameObject(cardGiftViewPrefab, windows);
            Utility.ResetRectTransform(cardGiftView);
            cardGiftViewScript = cardGiftView.GetComponent<UI_CardGiftView>();
        }
        cardGiftViewScript.SetView();
        Show(cardGiftView, Properties.window, HideCardGiftView);
    }

    public void HideCardGiftView()
    {
        if (UtilityFunctions.IsNull(cardGiftView))
        {
            return;
        }
        Hide(cardGiftView, HideCardGiftView);
    }
    #endregion

    #region monthCardView
    public void OpenMonthCardView()
    {
        if (UtilityFunctions.IsNull(monthCardView))
        {
            monthCardView = NewGameObject(monthCardViewPrefab, windows);
            Utility.ResetRectTransform(monthCardView);
            monthCardViewScript = monthCardView.GetComponent<UI_MonthCardView>();
        }
        monthCardViewScript.SetView();
        Show(monthCardView, Properties.window, HideMonthCardView);
    }

    public void HideMonthCardView()
    {
        if (UtilityFunctions.IsNull(monthCardView))
        {
            return;
        }
        Hide(monthCardView, HideMonthCardView);
    }
    #endregion
    #region endlessRankView
    public void OpenEndlessRankView(bool isClassic)
    {
        if (UtilityFunctions.IsNull(endlessRankView))
        {
            endlessRankView = NewGameObject(endlessRankViewPrefab, windows);
            Utility.ResetRectTransform(endlessRankView);
            endlessRankViewScript = endlessRankView.GetComponent<UI_EndlessRank>();
        }
        // The classic or match variant is chosen on each open, so the same instance serves both.
        if (isClassic)
        {
            endlessRankViewScript.SetViewClassic();
        }
        else
        {
            endlessRankViewScript.SetViewMatch();
        }
        Show(endlessRankView, Properties.window, HideEndlessRankView);
    }
    public void HideEndlessRankView()
    {
        if (UtilityFunctions.IsNull(endlessRankView)) return;
        Hide(endlessRankView, HideEndlessRankView);
        // After hiding, resets the card list fade-out on the checkpoints-ready script, so
        // checkPointScript must already exist, as it does once any checkpoints-ready panel has
        // been opened.
        checkPointScript.ResetCardlistFadout();
    }
    #endregion
    #region mainMenuView
    public void OpenMainMenu(bool showMainMenu)
    {
        if (mainMenu == null)
        {
            mainMenu = Instantiate(mainMenuPrefab);
            mainMenu.transform.SetParent(transform);
            Utility.ResetRectTransform(mainMenu);
            mainMenuScript = mainMenu.GetComponent<UI_MainMenu>();
        }
        // With true, the main menu goes through Show and becomes the top normal screen, hiding
        // every other active screen. With false it is moved to last sibling, deactivated and only
        // recorded on the stack, so whatever opens next sits above it.
        if (showMainMenu)
        {
            Show(mainMenu, Properties.normal);
        }
        else
        {
            mainMenu.transform.SetAsLastSibling();
            mainMenu.SetActive(false);
            addObj(mainMenu, Properties.normal);
        }
        // In both cases the back-button manager is reset and then given OpenQuitView, so back on
        // the main menu asks to quit.
        SceneSingleton<BackButtonManager>.Instance.Reset();
        SceneSingleton<BackButtonManager>.Instance.SetBackButtonAction(OpenQuitView);
    }
    #endregion
    #region chooseCardsView
    public void OpenChooseCards()
    {
        if (choosecards == null)
        {
            choosecards = Instantiate(chooseCardsPrefab);
            choosecards.transform.SetParent(transform);
            Utility.ResetRectTransform(choosecards);
            chooseCardsScript = choosecards.GetComponent<UI_ChooseCards>();
        }
        // Shown as a normal screen with HideChooseCards as the back action.
        Show(choosecards, Properties.normal, HideChooseCards);
    }

    public void HideChooseCards()
    {
        if (choosecards == null) return;
        Hide(choosecards, HideChooseCards);
    }
    #endregion

    #region gemShop
    public void OpenGemShop()
    {
        if (UtilityFunctions.IsNull(gemShop))
        {
            gemShop = NewGameObject(gemShopPrefab, windows);
        }
        // SetInfo runs on every open, before the shop is shown as a window.
        gemShop.GetComponent<GemShopPanel>().SetInfo();
        Show(gemShop, Properties.window, HideGemShop);
    }

    public void HideGemShop()
    {
        if (UtilityFunctions.IsNull(gemShop))
        {
            return;
        }
        Hide(gemShop, HideGemShop);
    }
    #endregion

    #region Award

    /// <summary>
    /// Shown as a window under canvas2; the award list and callback are set after Show, and
    /// callback may be null.
    /// </summary>
    public void ShowAward(List<ResourceContent> award, System.Action callback = null)
    {
        if (UtilityFunctions.IsNull(showAwardView))
        {
            showAwardView = NewGameObject(showAwarPrefab, canvas2);
        }
        Show(showAwardView, Properties.window, HideAward);
        showAwardView.GetComponent<UI_ShowAwardView>().SetView(award, callback);
    }
    public void HideAward()
    {
        if (showAwardView == null) return;
        Hide(showAwardView, HideAward);
    }
    #endregion

    /// <summary>
    /// Common creation step: instantiate the prefab, parent it and reset its RectTransform through
    /// Utility. Several Open methods repeat the same three steps inline.
    /// </summary>
    private GameObject NewGameObject(GameObject entity, Transform parent)
    {
        GameObject obj = Instantiate(entity);
        obj.transform.SetParent(parent);
        Utility.ResetRectTransform(obj);
        return obj;
    }

    #region CardMsgView
    public void ShowCardMsgView(string cardId, bool weldarixOrBoss, CardUI.InScene inScene, int cardLevel = 0)
    {
        if (cardMsgView == null)
        {
            cardMsgView = NewGameObject(cardMsgViewPrefab, windows);
            cardMsgViewScript = cardMsgView.GetComponent<CardMsgView>();
        }
        // The card id, side flag, scene and level are applied before Show on every open; cardLevel
        // defaults to 0.
        cardMsgViewScript.SetView(cardId, weldarixOrBoss, inScene, cardLevel);
        Show(cardMsgView, Properties.window, HideCardMsgView);
    }

    public void HideCardMsgView()
    {
        if (cardMsgView == null) return;
        Hide(cardMsgView, HideCardMsgView);
    }
    #endregion

    #region selectBossView
    public void ShowSelectBossView()
    {
        // With no bosses, the no-boss prompt is shown and the view is neither created nor opened.
        if (Singleton<GameState>.Instance.bossManage.GetAllBoss().Count <= 0)
        {
            SceneSingleton<UIManage>.Instance.promptBoxScript.NotHaveBoss();
            return;
        }
        if (selectBossView == null)
        {
            selectBossView = Instantiate(selectBossViewPrefab);
            selectBossView.transform.SetParent(transform);
            Utility.ResetRectTransform(selectBossView);
            selectBossScript = selectBossView.GetComponent<SelectBoss>();
        }
        Show(selectBossView, Properties.normal, HideSelectBossView);
    }

    public void HideSelectBossView()
    {
        if (selectBossView == null) return;
        Hide(selectBossView, HideSelectBossView);
    }
    #endregion

    #region promptBoxView
    public void ShowPromptBox()
    {
        // promptBox is created by CreatePromptBoxDialog in Start; this method does not check it
        // for null.
        Show(promptBox, Properties.window, HidePromptBox);
    }

    public void HidePromptBox()
    {
        Hide(promptBox, HidePromptBox);
    }
    #endregion

    /// <summary>
    /// Sign-in opens only when the player has not signed in today, no custom sequence is active,
    /// and neither the award view nor the notice panel is active.
    /// </summary>
    public void TryToShowSigninView()
    {
        if (Singleton<GameState>.Instance.HasTodaySignined) return;
        if (Singleton<CustomSequenceManager>.Instance.IsCustomSequenceActive()) return;
        if (showAwardView != null && showAwardView.activeSelf) return;
        if (noticePanel != null && noticePanel.activeSelf) return;
        ShowSigninView();
    }

    public void ShowSigninView()
    {
        if (UtilityFunctions.IsNull(signinView))
        {
            signinView = NewGameObject(signinPrefab, windows);
        }
        Show(signinView, Properties.window, HideSigninView);
    }

    public void HideSigninView()
    {
        // Returns when the view is missing or inactive, so callers such as Start, ShowTutorial and
        // ShowRewardsAuto can call it when sign-in was never opened without reaching Hide and its
        // removeObj error log.
        if (UtilityFunctions.IsNull(signinView) || !signinView.activeSelf) return;
        Hide(signinView, HideSigninView);
    }

    public void OpenCdkeyPanel()
    {
        if (UtilityFunctions.IsNull(cdkeyView))
        {
            cdkeyView = NewGameObject(cdkeyPrefab, windows);
        }
        Show(cdkeyView, Properties.window, HideCdkeyPanel);
    }

    public void HideCdkeyPanel()
    {
        // No null check, so OpenCdkeyPanel must have created cdkeyView first.
        Hide(cdkeyView, HideCdkeyPanel);
    }

    /// <summary>
    /// The hint is neither put on screenStack nor given a back action; the hint script's own Show
    /// handles display.
    /// </summary>
    public void ShowHintView(string desc)
    {
        if (hintView == null)
        {
            hintView = NewGameObject(hintViewPrefab, windows);
            hintViewScript = hintView.GetComponent<UI_HintView>();
        }
        hintViewScript.Show(desc);
    }

    /// <summary>
    /// Empties screenStack without deactivating any screen; later Show and Hide calls then see only
    /// screens added afterwards.
    /// </summary>
    public void ClearObj()
    {
        screenStack.Clear();
    }

    /// <summary>
    /// Snaps back to anchored position (60, 83) and tweens it to (60, -50) over 0.4 seconds with
    /// curve1 as the ease; the z of each Vector3 is dropped when converted to the Vector2 anchor
    /// position. Only with callBack true does completion raise showAnimationDone.
    /// </summary>
    public void DoBackAnimation(RectTransform back, bool callBack = false)
    {
        back.anchoredPosition = new Vector3(60, 83, 0);
        if (callBack)
        {
            back.DOAnchorPos(new Vector3(60, -50, 0), 0.4f).OnComplete(backAnimationDone).SetEase(curve1);
        }
        else
        {
            back.DOAnchorPos(new Vector3(60, -50, 0), 0.4f).SetEase(curve1);
        }
    }

    private void backAnimationDone()
    {
        if (showAnimationDone != null) showAnimationDone();
    }

    /// <summary>
    /// Raised when a DoBackAnimation tween started with callBack true completes.
    /// </summary>
    public event System.Action showAnimationDone;

    /// <summary>
    /// One screenStack entry: the screen's GameObject and whether it was opened as a normal screen
    /// or a window.
    /// </summary>
    public class WindowProperties
    {
        public GameObject screen;
        public Properties properties;
    }

    /// <summary>
    /// normal: opening one hides every active screen below it. window: opening one hides only a
    /// window directly below, so the underlying normal screen stays visible.
    /// </summary>
    public enum Properties
    {
        normal, window
    }

    /// <summary>
    /// Set once by OpenMainMenu; Show, Hide and the coroutines read it.
    /// </summary>
    public GameObject mainMenu
    {
        get;
        private set;
    }

    /// <summary>
    /// Set by CreatePromptBoxDialog in Start and reused for every prompt.
    /// </summary>
    public GameObject promptBox
    {
        get;
        private set;
    }

    /// <summary>
    /// Each script property below is filled from GetComponent when its panel is created and is
    /// readable by other classes.
    /// </summary>
    public UI_MainMenu mainMenuScript
    {
        get;
        private set;
    }

    public UI_promptBox promptBoxScript
    {
        get;
        private set;
    }

    public UI_Ladder ladderScript
    {
        get;
        private set;
    }

    public UI_Ranking rankingScript
    {
        get;
        private set;
    }

    public UI_DetailInfo detailScript
    {
        get;
        private set;
    }

    public TutorialUI tutorialUI
    {
        get;
        private set;
    }

    public UI_Lottery lotteryScript
    {
        get;
        private set;
    }

    public ShowCards showCardsScript
    {
        get;
        private set;
    }

    public UI_ChooseCards chooseCardsScript
    {
        get;
        private set;
    }

    public FitCards fitCardsScript
    {
        get;
        private set;
    }

    public UI_ChooseLevel chooseLevelScript
    {
        get;
        private set;
    }

    public UI_CheckpointsReady checkPointScript
    {
        get;
        private set;
    }

    public UI_GameBalance gameBalanceScript
    {
        get;
        private set;
    }

    public UI_PlayerInfo playerInfoScript
    {
        get;
        private set;
    }

    public UI_Mail mailScript
    {
        get;
        private set;
    }
    public TaskUI TaskUIScript
    {
        get;
        private set;
    }
    public UI_DailyGift dailyGiftScript
    {
        get;
        private set;
    }

    public UI_CheckpointsReady_SetItem_SetBuyWindow consumableShopScript
    {
        get;
        private set;
    }

    public CardMsgView cardMsgViewScript
    {
        get;
        private set;
    }

    public UI_StarBox levelStarBoxScript
    {
        get;
        private set;
    }

    public SelectBoss selectBossScript
    {
        get;
        private set;
    }

    public AchievementList achievementPanelScrpit
    {
        get;
        private set;
    }

    public SettingView SettingViewScript
    {
        get;
        private set;
    }

    public UI_HintView hintViewScript
    {
        get;
        private set;
    }

    public UI_MoreGameView moreGameViewScript
    {
        get;
        private set;
    }

    public UI_SpecialGiftView specialGiftViewScript
    {
        get;
        private set;
    }

    public UI_ChildrenDayGiftView childrenDayGiftViewScript
    {
        get;
        private set;
    }

    public UI_CoinsGiftView coinsGiftViewScript
    {
        get;
        private set;
    }

    public UI_CardGiftView cardGiftViewScript
    {
        get;
        private set;
    }

    public UI_MonthCardView monthCardViewScript
    {
        get;
        private set;
    }

    public UI_EndlessRank endlessRankViewScript
    {
        get;
        private set;
    }

    public RenameView renameViewScript
    {
        get;
        private set;
    }

    public UI_Laddder_shop ladderShopScript
    {
        get;
        private set;
    }

    /// <summary>
    /// Cached panel instances; each is null until its Open or Create method first instantiates it,
    /// and it is reused afterwards.
    /// </summary>
    private GameObject ladderDetail;
    private GameObject ranking;
    private GameObject ladder_shop;
    private GameObject chooseLevel;
    private GameObject strengthBuyView;
    private GameObject fitCard;
    private GameObject activityPage;
    private GameObject playerInfo;
    private GameObject TaskPanel;
    private GameObject checkPointsReady;
    private GameObject GameBalance;
    private GameObject settingView;
    private GameObject lottery;
    private GameObject coinsBuyView;
    private GameObject consumableShopPanel;
    private GameObject ladder;
    private GameObject ladder_record;
    private GameObject mail;
    private GameObject gemShop;
    private GameObject showAwardView;
    private GameObject upGradePlayer;
    private GameObject upLevelPlayer;
    private GameObject upLevelSuccess;
    private GameObject noticePanel;
    private GameObject achievementPanel;
    private GameObject showCards;
    private GameObject dailyGift;
    private GameObject renameView;
    private GameObject playerIconView;
    private GameObject fingerAnimation;
    private GameObject choosecards;
    private GameObject cardMsgView;
    private GameObject levelStarBox;
    private GameObject selectBossView;
    private GameObject adRewardView;
    private GameObject hintView;
    private GameObject moreGameView;
    private GameObject specialGiftView;
    private GameObject coinsGiftView;
    private GameObject cardGiftView;
    private GameObject monthCardView;
    private GameObject childrenDayGiftView;
    private GameObject endlessRankView;
    private GameObject signinView;
    private GameObject cdkeyView;
    private GameObject chooseMatchView;
    private GameObject matchShopView;
    private GameObject endlessTimingRankView;
    private GameObject setSecretView;

    /// <summary>
    /// Ordered screen history: the last entry is the topmost screen. Show appends or moves an entry
    /// to the end, and Hide removes it and reactivates what becomes the top. Panels displayed
    /// without Show, such as the hint, tutorial, finger animation and level-up panels, are not
    /// tracked here.
    /// </summary>
    private List<WindowProperties> screenStack = new List<WindowProperties>();

    #region Tutorial
    /// <summary>
    /// Closes sign-in first, creates the tutorial UI under canvas2 on first use, and makes it the
    /// last sibling after showing so it draws above the other canvas2 children. It is not put on
    /// screenStack.
    /// </summary>
    public void ShowTutorial(string textToshow, System.Action CB, bool showMask = true, bool showButton = false, TutorialUI.TutorialPosition position = TutorialUI.TutorialPosition.UP)
    {
        HideSigninView();
        if (UtilityFunctions.IsNull(tutorialUI))
        {
            tutorialUI = NewGameObject(tutorialUIPrefab, canvas2).GetComponent<TutorialUI>();
        }
        tutorialUI.showTutorialUI(textToshow, CB, showMask, showButton, position);
        tutorialUI.transform.SetAsLastSibling();
    }

    public void HideTutorial()
    {
        // Only deactivates the tutorial UI; the stack and the back button are not touched.
        if (tutorialUI != null) tutorialUI.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Created inactive and kept off screenStack until ShowPromptBox is called; other calls go to
    /// promptBoxScript directly.
    /// </summary>
    private void CreatePromptBoxDialog()
    {
        if (UtilityFunctions.IsNull(promptBox))
        {
            promptBox = NewGameObject(pormptBoxPrefab, canvas2);
            promptBoxScript = promptBox.GetComponent<UI_promptBox>();
            promptBox.SetActive(false);
        }
    }

    /// <summary>
    /// Scale 0.5 is set once on creation; the world position is updated on every call, and the
    /// animation is not put on screenStack.
    /// </summary>
    public void ShowFingerAnimation(Vector3 position)
    {
        if (fingerAnimation == null)
        {
            fingerAnimation = NewGameObject(fingerAnimationPrefab, canvas2);
            fingerAnimation.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        fingerAnimation.GetComponent<RectTransform>().position = position;
        fingerAnimation.SetActive(true);
    }

    public void HideFingerAnimation()
    {
        if (fingerAnimation != null)
        {
            fingerAnimation.SetActive(false);
        }
    }

    public void ShowLevelStarBox(int sceneId, int dif)
    {
        // SetView runs before Show on every open, and an analytics event is logged each time.
        if (levelStarBox == null)
        {
            levelStarBox = NewGameObject(levelStarBoxPrefab, windows);
            levelStarBoxScript = levelStarBox.GetComponent<UI_StarBox>();
        }
        levelStarBoxScript.SetView(sceneId, dif);
        Show(levelStarBox, Properties.window, HideLevelStarBox);
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("showLevelStarBox");
    }

    public void HideLevelStarBox()
    {
        if (levelStarBox == null) return;
        Hide(levelStarBox, HideLevelStarBox);
    }

    /// <summary>
    /// Returns the shared instance, created inactive on first call; callers activate it themselves
    /// and it is not put on screenStack.
    /// </summary>
    public GameObject CreateUpGradePlayer()
    {
        if (UtilityFunctions.IsNull(upGradePlayer))
        {
            upGradePlayer = NewGameObject(upGradePlayerPrefab, canvas2);
            upGradePlayer.SetActive(false);
        }
        return upGradePlayer;
    }

    public GameObject CreateUpLevelPlayer()
    {
        if (UtilityFunctions.IsNull(upLevelPlayer))
        {
            upLevelPlayer = NewGameObject(upLevelPlayerPrefab, canvas2);
            upLevelPlayer.SetActive(false);
        }
        return upLevelPlayer;
    }

    /// <summary>
    /// On creation the panel is already the last child of canvas2; on reuse it is moved to last
    /// sibling so it draws above later overlays.
    /// </summary>
    private GameObject CreateUpLevelSuccess()
    {
        if (upLevelSuccess == null)
        {
            upLevelSuccess = NewGameObject(uplevelSuccessPrefab, canvas2);
            upLevelSuccess.SetActive(false);
        }
        else
        {
            upLevelSuccess.transform.SetAsLastSibling();
        }
        return upLevelSuccess;
    }

    public void ShowUpLevel(UI_UpLevelSuccess.tittleStyle type)
    {
        StartCoroutine(UpLevelSuccess(type));
    }
    /// <summary>
    /// Shows the level-up panel for 2 seconds of scaled time, then deactivates it. A second
    /// ShowUpLevel within those 2 seconds reuses the same panel, and the first coroutine still
    /// deactivates it at its own 2-second mark.
    /// </summary>
    private System.Collections.IEnumerator UpLevelSuccess(UI_UpLevelSuccess.tittleStyle type)
    {
        GameObject _upLevelSuccess = CreateUpLevelSuccess();
        _upLevelSuccess.GetComponent<UI_UpLevelSuccess>().SetInfo(type);
        _upLevelSuccess.SetActive(true);

        yield return new WaitForSeconds(2f);

        _upLevelSuccess.SetActive(false);
    }

    public void OpenQuitView()
    {
        // When the SDK handles exit itself, the game exits at once with no prompt.
        if (VKSDK.Instance.UseSdkExit)
        {
            VKSDK.Instance.ExitGame();
            return;
        }

        string notice = "UI.Common.Notice".Translate();
        string detail = "UI.ExitConfirm.Detail".Translate();
        string ok = "UI.Common.OK".Translate();
        // Otherwise a confirmation prompt appears, and its OK action calls the SDK's ExitGame.
        promptBoxScript.Show(notice, detail, ok, VKSDK.Instance.ExitGame);
    }

    /// <summary>
    /// Shows the screen, then registers backAction with the back-button manager; the matching Hide
    /// overload removes the same delegate.
    /// </summary>
    private void Show(GameObject tempObj, Properties p, System.Action backAction)
    {
        Show(tempObj, p);
        SceneSingleton<BackButtonManager>.Instance.SetBackButtonAction(backAction);
    }

    private void Show(GameObject tempObj, Properties p)
    {
        // Instantiate adds (Clone) to the copy's name, so this matches the main menu instance;
        // every other screen counts as a click in the main menu for MainMenuCheckIdle.
        if ("MainMenu(Clone)".Equals(tempObj.name))
            MainMenuCheckIdle.showedMainMenu();
        else
            MainMenuCheckIdle.clickedInMainMenu();

        // After addObj the shown screen is the last entry, so count - 1 is always tempObj.
        addObj(tempObj, p);
        int count = screenStack.Count;
        if (p == Properties.normal)
        {
            // Example: stack [mainMenu, ladder] and ranking opens as normal. count is 3, ranking
            // is activated and made last sibling, then i = 1 hides the active ladder and i = 0
            // hides the main menu. Screens with AnimationViewBase run HideView; others are
            // deactivated. Every active screen below is handled, whether it is normal or a window.
            if (count > 1)
            {
                screenStack[count - 1].screen.SetActive(true);
                screenStack[count - 1].screen.transform.SetAsLastSibling();
                for (int i = count - 2; i >= 0; i--)
                {
                    if (screenStack[i].screen.activeSelf)
                    {
                        AnimationViewBase tmp = screenStack[i].screen.GetComponent<AnimationViewBase>();
                        if (tmp != null)
                        {
                            tmp.HideView();
                        }
                        else
                        {
                            screenStack[i].screen.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                // With only the new entry on the stack, the main menu is activated and raised
                // instead, so mainMenu must already exist.
                mainMenu.SetActive(true);
                mainMenu.transform.SetAsLastSibling();
            }
        }
        else if (p == Properties.window)
        {
            // Reads entry count - 2, so at least one screen must already be on the stack when a
            // window opens. Example: stack [mainMenu normal, settings window] and player info
            // opens as window: settings is deactivated and the main menu stays active.
            screenStack[count - 1].screen.SetActive(true);
            if (screenStack[count - 2].properties == Properties.window)
            {
                screenStack[count - 2].screen.SetActive(false);
            }
            screenStack[count - 1].screen.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Hides the screen, then removes backAction from the back-button manager.
    /// </summary>
    private void Hide(GameObject tempObj, System.Action backAction)
    {
        Hide(tempObj);
        SceneSingleton<BackButtonManager>.Instance.RemoveBackButtonAction(backAction);
    }
    private void Hide(GameObject tempObj)
    {
        // A screen with AnimationViewBase runs its own HideView; others are deactivated directly.
        AnimationViewBase tmp = tempObj.GetComponent<AnimationViewBase>();
        if (tmp != null)
        {
            tmp.HideView();
        }
        else
        {
            tempObj.SetActive(false);
        }

        removeObj(tempObj);
        // count is taken after removal, so count - 1 is the new top, and at least one screen must
        // remain on the stack.
        int count = screenStack.Count;
        if (screenStack[count - 1].properties == Properties.normal)
        {
            screenStack[count - 1].screen.SetActive(true);
            screenStack[count - 1].screen.transform.SetAsLastSibling();
        }
        else if (screenStack[count - 1].properties == Properties.window)
        {
            // Example: stack [mainMenu normal, settings window, playerInfo window] and player info
            // closes. settings is the new top and is activated, then the scan down finds the main
            // menu as the nearest normal entry and activates it.
            screenStack[count - 1].screen.SetActive(true);
            for (int i = count - 2; i >= 0; i--)
            {
                if (screenStack[i].properties == Properties.normal)
                {
                    screenStack[i].screen.SetActive(true);
                    break;
                }
            }
        }
        // Reaching the main menu as the new top is reported to MainMenuCheckIdle.
        if ("MainMenu(Clone)".Equals(screenStack[count - 1].screen.name))
            MainMenuCheckIdle.showedMainMenu();
    }

    /// <summary>
    /// Shows rewards right away only if an instance exists and the meta event
    /// TutorialSequencePvPShop exists; otherwise it keeps a copy for ShowRewardsAuto in the next
    /// Start.
    /// </summary>
    public static void ShowRewardWhenStart(List<ResourceContent> rewards)
    {
        if (SceneSingleton<UIManage>.DoesInstanceExist &&
            Singleton<GameController>.Instance.MetaEventsHandler.DoesMetaEventExist("TutorialSequencePvPShop"))
        {
            SceneSingleton<UIManage>.Instance.ShowAward(rewards, null);
        }
        else
        {
            rewardsToBeShown = new List<ResourceContent>(rewards);
        }
    }

    /// <summary>
    /// True while rewards are waiting in the static list.
    /// </summary>
    bool NeedShowRewards { get { return rewardsToBeShown.Count > 0; } }

    /// <summary>
    /// Returns true when it opened the award view, which makes Start skip the notice. The list is
    /// copied before Clear, so the view receives a list that Clear does not empty.
    /// </summary>
    private bool ShowRewardsAuto()
    {
        if (!NeedShowRewards) return false;
        HideSigninView();
        ShowAward(new List<ResourceContent>(rewardsToBeShown), null);
        rewardsToBeShown.Clear();
        return true;
    }
}
