/*
 * SetInfo fills the view and keeps the player's info. OnFightClicked stores that info as the
 * arena's current opponent before closing this view and opening the checkpoint screen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A ladder player's detail: name, rank, defence boss and cards; when the player can be
/// challenged, the fight button leads to the PvP checkpoint screen.
/// </summary>
public class UI_DetailInfo : MonoBehaviour
{
    public Text nameText;
    public Text rankText;
    public Text bossText;
    public CardUI[] cards;
    public GameObject fightButton;

    private RankingPlayerInfo info;

    public void SetInfo(bool canFight, RankingPlayerInfo playerInfo)
    {
        info = playerInfo;
        nameText.text = playerInfo.rankInfo.name;
        rankText.text = Translatable.GetTranslationWithParameter("UI.Common.Rank", playerInfo.rankInfo.rank);
        // With no boss id the boss line stays empty.
        bossText.text = string.IsNullOrEmpty(playerInfo.bossId) ? string.Empty : ("Boss." + playerInfo.bossId).Translate();
        for (int i = 0; i < cards.Length; i++)
        {
            // Slots past the player's card count are hidden; with 5 slots and 3 cards, slots 3 and
            // 4 are hidden.
            bool shown = i < playerInfo.cards.Count;
            cards[i].gameObject.SetActive(shown);
            if (shown)
            {
                cards[i].SetCardUI(playerInfo.cards[i], CardUI.InScene.CardList);
            }
        }
        fightButton.SetActive(canFight);
    }

    public void OnFightClicked()
    {
        Singleton<GameState>.Instance.ArenaOffice.CurrentOpponent = info;
        SceneSingleton<UIManage>.Instance.HideRankingPlayerInfo();
        SceneSingleton<UIManage>.Instance.OpenCheckPointsReady(false);
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideRankingPlayerInfo();
    }
}
