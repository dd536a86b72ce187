/*
 * Draws the PVP ladder as a scrolling tower of ranking entries placed from fixed position tables.
 * It also runs the ladder's transitions: a refresh charged as free or gem refreshes behind a cloud
 * animation, a climb animation after a PVP win, and a scroll down into the ranking panel. SetInfo
 * is the entry point: it fills the refresh label and either lays out NearbyPlayers through
 * SetRankPlayerInfo, GetPositionByFirstRank and SetTower, or builds an extended list in AddPlayers
 * for PlaySuccessAni. Shared flags tie the steps together: inputDisable gates the click handlers
 * during animations, and refreshState carries the tier from getRefreshText to OnRefreshClicked.
 * waitForRefreshCallback holds the clouds until RefreshCallback, and requestRankState carries the
 * ranking result to GoToRankPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class UI_Ladder : MonoBehaviour
{
    #region Members
    [SerializeField]
    RectTransform allEntityParent;
    [SerializeField]
    RectTransform bkPanel;

    [SerializeField]
    RectTransform rankTower;
    [SerializeField]
    RectTransform misy;
    [SerializeField]
    RectTransform weldarixRect;

    [SerializeField]
    RectTransform leftCould;
    [SerializeField]
    RectTransform rightCould;

    [SerializeField]
    ScrollRect towerScroll;

    [SerializeField]
    public Button matchButton;
    [SerializeField]
    GameObject objectsHide;


    [SerializeField]
    GameObject weldarixAttackParticle;
    [SerializeField]
    GameObject couldGameObject;

    /// <summary>
    /// Pool of created entries in tower order. It only grows; entries past the current list are
    /// hidden.
    /// </summary>
    List<UI_Ranking_Entity>     allRankEntities;
    [SerializeField]
    UI_Ranking_Entity           rankEntityPrefab;
    [SerializeField]
    SkeletonGraphic             weldarixAnimation;
    [SerializeField]
    SkeletonGraphic             slingShotAnimation;

    [SerializeField]
    Text                        refreshCountText;

    /// <summary>
    /// Rects that SetTower gives the same vertical offset. The list is filled lazily in SetInfo,
    /// which every layout path passes through.
    /// </summary>
    List<RectTransform>         objectsToMove;

    bool inputDisable;



    [SerializeField]
    [FMODUnity.EventRef]
    string shotAudio_1;
    [FMODUnity.EventRef]
    [SerializeField]
    string shotAudio_2;

    ////state
    int requestRankState;
    /// <summary>
    /// Holds -1 while free refreshes remain, else the gem tier index; it equals the tier count once
    /// all tiers are used.
    /// </summary>
    int refreshState;
    #endregion

    #region UptadtePostion
    /// <summary>
    /// Gap that SetTower keeps below the lowest entry.
    /// </summary>
    readonly float lastPlayerToBottom = 200;
    /// <summary>
    /// AddPlayers adds fakePlayerAmount - 1 fake entries and places the player fakePlayerAmount
    /// ranks below the opponent.
    /// </summary>
    readonly int fakePlayerAmount = 9;
    /// <summary>
    /// Cleared by RefreshCallback; HideCouldAnimation waits while it is true.
    /// </summary>
    bool waitForRefreshCallback = true;

    /// <summary>
    /// Rank thresholds, 43 of them: the first index whose threshold is at or above the top rank
    /// shown picks the starting slot in the position tables.
    /// </summary>
    List<int> rankToStartIndexMap = new List<int>{ 1, 2, 3, 4, 5, 8, 15, 35, 80, 125, 250, 600,
                                                   1400, 3000, 7500, 15000, 25000, 45000, 80000, 120000, 170000, 250000, 350000, 450000, 550000, 650000,
                                                   750000, 850000, 950000, 1100000, 1300000, 1500000, 1700000, 1900000, 2200000, 2500000, 2800000, 3100000,
                                                   3400000, 3800000, 4200000, 4600000, 5000000 };

    /// <summary>
    /// Seven fixed slots, used first, running down the tower as y falls.
    /// </summary>
    List<Vector2> rankToPositionMap_spcial =new List<Vector2> { new Vector2(32, 10590),
                                                                new Vector2(363, 10355),  new Vector2(-285, 10180),
                                                                new Vector2(341, 9211),  new Vector2(-265, 8899), 
                                                                new Vector2(341, 8568),  new Vector2(-331, 8379)};

    /// <summary>
    /// Four slots repeated after the fixed ones, each cycle moved down by rankPositionYDelta.
    /// </summary>
    List<Vector2> rankToPositionMap_loop = new List<Vector2> { new Vector2(341, 8150),
                                                               new Vector2(-318, 7970), new Vector2(305, 7805),
                                                               new Vector2(-235, 7548) };

    readonly float rankPositionYDelta = 846;
    #endregion

    #region  MEthods
    /// <summary>
    /// Each time the panel opens, input is re-enabled, the tower offset reset and the clouds hidden
    /// before the sequence event fires.
    /// </summary>
    void OnEnable()
    {
        SetState(true);
        rankTower.anchoredPosition = Vector2.zero;
        couldGameObject.SetActive(false);

        Singleton<CustomSequenceManager>.Instance.CustomSequenceEventOccurred("TE_PVPMode");
    }



    void SetState(bool enable)
    {
        inputDisable = !enable;

        towerScroll.enabled = enable;
        objectsHide.SetActive(enable);
    }

    /// <summary>
    /// set player info
    /// </summary>
    public void SetInfo(bool afterPVPWin)
    {
        // Lazy set-up, since SetRankPlayerInfo and SetTower rely on both lists existing.
        if (UtilityFunctions.IsNull(allRankEntities))
        {
            allRankEntities = new List<UI_Ranking_Entity>();
        }
        ////objects to move
        if (UtilityFunctions.IsNull(objectsToMove))
        {
            objectsToMove = new List<RectTransform> { allEntityParent, bkPanel };
        }

        ArenaHandler arenaOffice = Singleton<GameState>.Instance.ArenaOffice;
        List<RankingPlayerInfo> players = arenaOffice.NearbyPlayers;

        rankTower.anchoredPosition = Vector2.zero;

        bool canRefresh;
        refreshCountText.text = getRefreshText(arenaOffice, out canRefresh);
        matchButton.interactable = canRefresh;

        // After a win, when the opponent's rank number is at most the player's, the climb
        // animation plays; otherwise the list is simply laid out.
        if (afterPVPWin && arenaOffice.CurrentOpponent != null && arenaOffice.CurrentOpponent.rankInfo.rank <= arenaOffice.CurrentPlayerRank.rank)
        {
            AddPlayers(players);
        }
        else
        {
            SetRankPlayerInfo(players);
        }
    }

    /// <summary>
    /// Builds the refresh counter text and sets the refresh tier (-1 while free refreshes remain).
    /// </summary>
    string getRefreshText(ArenaHandler arenaOffice, out bool canRefresh)
    {
        GameDataConfig configs = GameDatas.configs;
        int currentRefreshCount = arenaOffice.CurrentRefreshCount;
        canRefresh = true;

        // Example with FreeRefreshPVPCount 3, GemRefreshPVPCount {2, 5} and RefreshPVPCost {10,
        // 20}: a count of 1 gives tier -1 and " 2 / 3". A count of 4 leaves 1 in tier 0, costing
        // 10 and showing "1 / 2". A count of 6 passes tier 0 and shows cost 20 with "4 / 5", and a
        // count of 10 uses up both tiers.
        if (currentRefreshCount < configs.FreeRefreshPVPCount)
        {
            refreshState = -1;
            return string.Format(" {0} / {1}", configs.FreeRefreshPVPCount - currentRefreshCount, configs.FreeRefreshPVPCount);
        }

        refreshState = 0;
        currentRefreshCount -= configs.FreeRefreshPVPCount;
        // Only tiers present in both arrays count, so every tier index is valid in both.
        int refreshAmount = Mathf.Min(configs.RefreshPVPCost.Length, configs.GemRefreshPVPCount.Length);
        while (refreshState < refreshAmount)
        {
            if (currentRefreshCount < configs.GemRefreshPVPCount[refreshState])
            {
                return string.Format("<quad name=Gem size=24 width=1 offsetX=0 offsetY=-2 />{0}\n{1} / {2}", configs.RefreshPVPCost[refreshState],
                    configs.GemRefreshPVPCount[refreshState] - currentRefreshCount, configs.GemRefreshPVPCount[refreshState]);
            }
            currentRefreshCount -= configs.GemRefreshPVPCount[refreshState];
            ++refreshState;
        }

        // refreshState now equals the tier count, and SetInfo makes the match button
        // non-interactable.
        canRefresh = false;
        return Translatable.GetTranslation("UI.Ladder.OutOfRefreshTimes");
    }

    void AddPlayers(List<RankingPlayerInfo> players)
    {
        int amount = fakePlayerAmount;

        ArenaHandler arenaOffice = Singleton<GameState>.Instance.ArenaOffice;
        // Works on a copy of NearbyPlayers, so the argument's contents are not used and the stored
        // list is left unchanged.
        players = new List<RankingPlayerInfo>(arenaOffice.NearbyPlayers);
        RankingPlayerInfo player = arenaOffice.CurrentOpponent;
        int selfUserID = Singleton<GameController>.Instance.UserID;
        int playerIndex = 0;

        // The player's own entry takes the opponent's info, and its index becomes the climb
        // target; the index stays 0 if the player is not in the list.
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].rankInfo.userID == selfUserID)
            {
                players[i] = player;
                playerIndex = i;
                break;
            }
        }

        // Fake players below
        for (int i = 1; i < amount; ++i)
        {
            RankingPlayerInfo fakePlayer = new RankingPlayerInfo();
            Dictionary<string, Sprite> photoMap = SceneSingleton<UI_SpritesManager>.Instance.GetAllUserAvatars();
            List<string> avatarNames = new List<string>(photoMap.Keys);
            fakePlayer.rankInfo = new RankingInfo(string.Empty, 0, player.rankInfo.rank + i, UtilityFunctions.GetRandomEntryFromList(avatarNames), "EMPTY_FLAG");
            players.Add(fakePlayer);
        }

        RankingPlayerInfo mainPlayer = new RankingPlayerInfo();
        mainPlayer.rankInfo = new RankingInfo(arenaOffice.CurrentPlayerRank);
        mainPlayer.rankInfo.rank = player.rankInfo.rank + amount;
        players.Add(mainPlayer);

        StartCoroutine(PlaySuccessAni(players, playerIndex));
    }

    IEnumerator PlaySuccessAni(List<RankingPlayerInfo> players, int playerIndex)
    {
        //// ready
        List<Vector2> positions = SetRankPlayerInfo(players);
        // Positions follow the list order, so the last one belongs to the player entry added by
        // AddPlayers.
        Vector2 targetPosition = positions[playerIndex];
        Vector2 playerPosition = positions[positions.Count - 1];
       
        SetState(false);


        // FMOD : play
        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(shotAudio_1);
        slingShotAnimation.gameObject.SetActive(true);
        UtilityFunctions.PlayAnimation(slingShotAnimation, "shot", false);


        yield return new WaitForSeconds(0.6f);


        // FMOD : play
        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(shotAudio_2);
        slingShotAnimation.gameObject.SetActive(false);
        weldarixRect.gameObject.SetActive(true);
        // Mirrors the animation along x when the target slot lies left of centre.
        if (targetPosition.x < 0)
        {
            weldarixAnimation.transform.localScale = new Vector3(-0.333f, 0.333f, 0.333f);
        }
        else
        {
            weldarixAnimation.transform.localScale = new Vector3(0.333f, 0.333f, 0.333f);
        }

        // Scrolls the tower by the target's height above the player's slot, less the jumping
        // rect's height, plus the bottom gap. A negative distance is clamped to 0, which skips the
        // scroll.
        yield return moneRankTower(Mathf.Max(0, targetPosition.y - playerPosition.y - weldarixRect.anchoredPosition.y + lastPlayerToBottom));

        if (!Mathf.Approximately(targetPosition.x, 0))
        {
            // Moves the rect sideways by targetPosition.x in half a second: t starts at plus or
            // minus 1 and falls toward 0 at 2 per second, while speed is twice targetPosition.x
            // per second. Example: x 341 moves about 682 units per second for about 0.5 s, roughly
            // 341 units right.
            float time = 2;
            Vector2 speed = new Vector2(targetPosition.x * time, 0);
            float t = targetPosition.x / Mathf.Abs(targetPosition.x);
            float t_s = t * time;

            Vector2 weldarixPosition = weldarixRect.anchoredPosition;
            while (t * t_s > 0)
            {
                weldarixPosition += speed * Time.unscaledDeltaTime;
                weldarixRect.anchoredPosition = weldarixPosition;

                t -= t_s * Time.unscaledDeltaTime;
                yield return null;
            }
        }

        UtilityFunctions.PlayAnimation(weldarixAnimation, "doublejump", false);
        yield return new WaitForSeconds(0.333f);
        weldarixAttackParticle.SetActive(true);
        yield return new WaitForSeconds(0.434f);
        weldarixRect.gameObject.SetActive(false);
        // Lays out the real NearbyPlayers without resetting the tower. The scroll reached by the
        // animation therefore stays in place until SetTower and the final position below.
        List<Vector2> entityPositions = SetRankPlayerInfo(Singleton<GameState>.Instance.ArenaOffice.NearbyPlayers, false);
        yield return moneRankTower(weldarixRect.anchoredPosition.y - lastPlayerToBottom);
        SetTower(players[0].rankInfo.rank == 1, entityPositions[0].y, entityPositions[entityPositions.Count - 1].y);
        rankTower.anchoredPosition = new Vector2(0, entityPositions[entityPositions.Count - 1].y - targetPosition.y);
        SetState(true);
    }

    IEnumerator moneRankTower(float moveDistance)
    {
        // Speed equals the distance, so any move takes about one second, and the Min clamp keeps
        // the last step from overshooting. Example: 1200 units at 60 frames per second moves 20
        // per frame for 60 frames. A zero or negative distance does nothing.
        float shotSpeed = moveDistance;
        float t = moveDistance;
        while (t > 0)
        {
            rankTower.anchoredPosition += Mathf.Min(t, shotSpeed * Time.unscaledDeltaTime) * Vector2.down;
            t -= shotSpeed * Time.unscaledDeltaTime;
            yield return null;
        }
    }

    List<Vector2> SetRankPlayerInfo(List<RankingPlayerInfo> nearbyPlayers, bool setTower = true)
    {

        // A missing or empty list returns null and leaves the entries and tower as they were.
        if (UtilityFunctions.IsNull(nearbyPlayers) || nearbyPlayers.Count < 1)
        {
            return null;
        }

        List<Vector2> positions = GetPositionByFirstRank(nearbyPlayers[0].rankInfo.rank, nearbyPlayers.Count);
        int i = 0;
        // Reuses pooled entries first and hides any beyond the list; the loop below creates the
        // rest.
        for (; i < allRankEntities.Count; i++)
        {
            if (i < nearbyPlayers.Count)
            {
                allRankEntities[i].GetComponent<RectTransform>().anchoredPosition = positions[i];
                allRankEntities[i].SetEntityInfo(nearbyPlayers[i]);
                allRankEntities[i].gameObject.SetActive(true);
            }
            else
            {
                allRankEntities[i].gameObject.SetActive(false);
            }
        }
        for (; i < nearbyPlayers.Count; i++)
        {
            UI_Ranking_Entity tempEntity = Instantiate(rankEntityPrefab);
            tempEntity.transform.SetParent(allEntityParent);
            tempEntity.transform.localScale = Vector3.one;
            tempEntity.transform.localPosition = Vector3.zero;
            tempEntity.transform.localEulerAngles = Vector3.zero;
            tempEntity.SetEntityInfo(nearbyPlayers[i]);
            tempEntity.GetComponent<RectTransform>().anchoredPosition = positions[i];
            tempEntity.gameObject.SetActive(true);
            allRankEntities.Add(tempEntity);
        }
        // With setTower, the tower is resized and its offset put back to zero.
        if (setTower)
        {
            SetTower(nearbyPlayers[0].rankInfo.rank == 1, positions[0].y, positions[positions.Count - 1].y);
            rankTower.anchoredPosition = Vector2.zero;
        }
        return positions;
    }

    void SetTower(bool showFirst, float firstY, float lastY)
    {
        // misy is shown only when rank 1 is not among the entries, and is placed at the top
        // entry's height above the lowest.
        misy.gameObject.SetActive(!showFirst);
        Vector2 tSize = rankTower.sizeDelta;
        // Every moved rect gets y = lastPlayerToBottom - lastY. Example: a lowest entry at 7548
        // gives -7348, so that entry sits 200 up in the tower.
        float offsetY = lastPlayerToBottom - lastY;
        if (showFirst)
        {
            // The height spans the lowest to the top entry, plus the bottom gap and a fixed margin
            // that is larger when misy is shown.
            tSize.y = firstY - lastY + lastPlayerToBottom + 649;
        }
        else
        {
            tSize.y = firstY - lastY + lastPlayerToBottom + 1069;
            Vector2 misyPosition = misy.anchoredPosition;
            misyPosition.y = firstY - lastY;
            misy.anchoredPosition = misyPosition;
        }
        rankTower.sizeDelta = tSize;
        foreach (RectTransform item in objectsToMove)
        {
            tSize = item.anchoredPosition;
            tSize.y = offsetY;
            item.anchoredPosition = tSize;
        }
    }

    List<Vector2> GetPositionByFirstRank(int firstRank, int amount)
    {
        ////寻找最小符合起始index
        List<Vector2> poss = new List<Vector2>(amount);
        int i = 0;
        // The search stops at Count - amount, so all high ranks start at that index. Example:
        // first rank 100 with 10 entries stops at index 9, threshold 125.
        for (; i < rankToStartIndexMap.Count - amount; i++)
        {
            if (rankToStartIndexMap[i] >= firstRank) { break; }
        }

        ////特殊的单独算
        for (; i < rankToPositionMap_spcial.Count && poss.Count < amount; i++)
        {
            // Only start indices below 7 take fixed slots, in order; a start index of 9 takes
            // none.
            poss.Add(rankToPositionMap_spcial[i]);
        }

        ////除特殊清空外的
        int currentSpcialIndex = i - rankToPositionMap_spcial.Count;
        while (poss.Count < amount)
        {
            int index = currentSpcialIndex / rankToPositionMap_loop.Count;
            int map_loopIndex = currentSpcialIndex % rankToPositionMap_loop.Count;
            Vector2 posAdd = rankToPositionMap_loop[map_loopIndex];
            posAdd.y -= index * rankPositionYDelta;
            poss.Add(posAdd);
            currentSpcialIndex++;
        }

        return poss;
    }

    /// <summary>
    /// 云动画
    /// </summary>
    IEnumerator ShowCouldAnimation()
    {

        // Slides leftCould from x 0 toward 1000, and rightCould the mirror way, at 2000 per second
        // for about half a second. It then waits half a second and hands over to
        // HideCouldAnimation; input stays off until that ends.
        SetState(false);

        couldGameObject.SetActive(true);
        leftCould.anchoredPosition = Vector2.zero;
        rightCould.anchoredPosition = Vector2.zero;
        Vector2 position = Vector2.zero;
        float speed = 2000;

        while (position.x < 1000)
        {
            leftCould.anchoredPosition = position;
            rightCould.anchoredPosition = -1 * position;
            position.x += speed * Time.unscaledDeltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(HideCouldAnimation());
    }

    void RefreshCallback(bool success)
    {
        // The success flag is ignored and the ladder is redrawn either way. The redraw comes
        // before the flag is cleared, so the clouds only move back once the new layout is in
        // place.
        SetInfo(false);
        waitForRefreshCallback = false;
    }

    IEnumerator HideCouldAnimation()
    {
        while (waitForRefreshCallback)
        {
            yield return null;;
        }
        Vector2 position = leftCould.anchoredPosition;
        float speed = 900;

        // Moves the clouds back to x 0 at 900 per second, then restores input and hides them.
        while (position.x > 0)
        {
            leftCould.anchoredPosition = position;
            rightCould.anchoredPosition = -1 * position;
            position.x -= speed * Time.unscaledDeltaTime;
            yield return null;
        }
        SetState(true);
        couldGameObject.SetActive(false);
    }

    public void SetPlayerName(String name)
    {
        if(UtilityFunctions.IsNull(allRankEntities)||allRankEntities.Count <= 0)
        {
            return;
        }
        // The player's own entry is the last one shown: the pool may hold more, hidden ones.
        UI_Ranking_Entity ranking = allRankEntities[Singleton<GameState>.Instance.ArenaOffice.NearbyPlayers.Count-1];
        // Sets the GameObject's name as well as its label.
        ranking.name = name;
        ranking.nameText.text = name;
    }

    IEnumerator GoToRankPanel()
    {
        towerScroll.enabled = false;
        inputDisable = true;
        objectsHide.SetActive(false);
        // requestRankState is 1 while pending, 2 on success and 3 on failure, as set by
        // RequestRankCallback.
        requestRankState = 1;
        Singleton<GameState>.Instance.ArenaOffice.RequestRanking(RequestRankCallback);

        Vector2 shotSpeed = new Vector2(0, 4000);
        // Unlike the other animations this uses scaled Time.deltaTime; it scrolls until the
        // tower's y is at or below 700 minus its height.
        float endValue = 700 - rankTower.sizeDelta.y;

        while (rankTower.anchoredPosition.y > endValue)
        {
            rankTower.anchoredPosition -= shotSpeed * Time.deltaTime;
            yield return null;
        }

        SceneSingletonRequireExisting<Loading>.Instance.ShowLoading();
        while (requestRankState == 1)
        {
            yield return null;
        }

        SceneSingletonRequireExisting<Loading>.Instance.HideLoading();
        // On a failed request input, scroll and the hidden objects come back and the coroutine
        // stops.
        if (requestRankState != 2)
        {
            SetState(true);
            yield break;
        }

        // On success, input and scrolling return, but objectsHide stays hidden while the ranking
        // panel opens.
        inputDisable = false;
        towerScroll.enabled = true;
        SceneSingleton<UIManage>.Instance.OpenRanking(false);
    }

    void RequestRankCallback(bool success)
    {
        if (success)
        {
            requestRankState = 2;
        }
        else
        {
            requestRankState = 3;
        }
    }
    #endregion

    #region Callback
    public void OnRefreshClicked()
    {
        // Every handler ignores clicks while an animation or request has disabled input.
        if (inputDisable)
        {
            return;
        }

        // The free tier charges 0; otherwise the charge is the gem price of the tier last computed
        // by getRefreshText.
        int price = refreshState < 0 ? 0 : GameDatas.configs.RefreshPVPCost[refreshState];

        Singleton<GameState>.Instance.Wallet.TryPurchaseItem(Wallet.Currency.GEMS, price,
        delegate (int coinCost, int gemCost)
        {
            // Set before the clouds start, so HideCouldAnimation waits for RefreshCallback.
            waitForRefreshCallback = true;
            StartCoroutine(ShowCouldAnimation());
            Singleton<GameState>.Instance.ArenaOffice.RequestMatchOpponent(RefreshCallback);
            if (price > 0)
            {
                SceneSingleton<WeldarixAnalytics>.Instance.NonIAPPurchaseMade(Wallet.Currency.GEMS, price, "PVP_refresh"+ price.ToString(), 1);
            }
            else
            {
                   SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("PVP_refresh_free");
            }
        });
    }

    public void OnBackOnClick()
    {
        if (inputDisable)
        {
            return;
        }

        SceneSingleton<UIManage>.Instance.HideLadder();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("pvp_back");
    }

    public void OnSelectCardsClicked()
    {
        if (inputDisable)
        {
            return;
        }

        SceneSingleton<UIManage>.Instance.OpenBossEquipCardView();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("pvp_defense");
    }

    public void OnRankClicked()
    {
        if (inputDisable)
        {
            return;
        }

        StartCoroutine(GoToRankPanel());
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("pvp_rank");
    }

    public void OnShopClicked()
    {
        if (inputDisable)
        {
            return;
        }

        SceneSingleton<UIManage>.Instance.OpenLadder_Shop();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("pvp_shop");
    }

    public void OnRecordClicked()
    {
        if (inputDisable)
        {
            return;
        }

        SceneSingleton<UIManage>.Instance.OpenLadderRecords();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("pvp_record");
    }

    public UI_Ranking_Entity GetLastRankRival()
    {
        if (allRankEntities != null && allRankEntities.Count > 1)
        {
            // Returns the second-to-last entry of the pool. The pool counts hidden entries too,
            // unlike the NearbyPlayers-based index in SetPlayerName.
            return allRankEntities[allRankEntities.Count - 2];
        }
        return null;
    }
    #endregion
}
