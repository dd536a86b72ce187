using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result of an endless run: score, a new-record mark, coins and the other rewards. The coins can
/// be doubled once by watching an ad.
/// </summary>
public class UI_GameBalance : MonoBehaviour
{
    public Text scoreText;
    public Text coinsText;
    public GameObject newRecordObj;
    public Transform rewardList;
    public GameObject awardItemPrefab;
    public Button doubleButton;

    public void SetInfo()
    {
        ClassicHandler classic = Singleton<GameState>.Instance.classicHandler;
        scoreText.text = classic.lastScore.ToString();
        coinsText.text = classic.lastRewardCoins.ToString();
        newRecordObj.SetActive(classic.userRankEntry != null && classic.IsLastNewRecord);
        doubleButton.gameObject.SetActive(classic.lastRewardCoins > 0);
        for (int i = rewardList.childCount - 1; i >= 0; i--)
        {
            Destroy(rewardList.GetChild(i).gameObject);
        }
        foreach (ResourceContent reward in classic.rewardContents)
        {
            GameObject item = Instantiate(awardItemPrefab);
            item.transform.SetParent(rewardList);
            Utility.ResetRectTransform(item);
            item.GetComponent<AwardItem>().SetView(UI_SpritesManager.Instance.GetSprite(reward.type, reward.id), reward.amount);
            item.SetActive(true);
        }
    }

    public void OnDoubleClicked()
    {
        Singleton<GameController>.Instance.ADHandler.ShowRewardedAd(WatchAdCallback);
    }

    private void WatchAdCallback(bool watched)
    {
        if (!watched)
        {
            SceneSingleton<UIManage>.Instance.promptBoxScript.WatchADsFailed();
            return;
        }
        ClassicHandler classic = Singleton<GameState>.Instance.classicHandler;
        classic.EndlessBalanceTwo(() =>
        {
            coinsText.text = (classic.lastRewardCoins * 2).ToString();
            doubleButton.gameObject.SetActive(false);
        }, classic.lastRewardCoins);
    }

    /// <summary>
    /// After a battle the ladder opens on its result, among the players near the new rank; it opens over the
    /// balance, so the main menu is not up when the ladder opens (the PvP tutorials then skip its PvP button).
    /// </summary>
    public void Close()
    {
        ArenaHandler arena = Singleton<GameState>.Instance.ArenaOffice;
        if (arena.LastBattleWon.HasValue)
        {
            bool win = arena.LastBattleWon.Value;
            arena.LastBattleWon = null;
            arena.RequestPVPInfos(ok =>
            {
                SceneSingleton<UIManage>.Instance.OpenLadderAfterPVPGameBalance(win);
                SceneSingleton<UIManage>.Instance.HideGameBalance();
            });
            return;
        }
        SceneSingleton<UIManage>.Instance.HideGameBalance();
    }
}
