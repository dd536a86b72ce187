using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cards equipped for the hero or for the boss defence, one per slot (pet, item, mount), with
/// an optional play button that goes on to the level's checkpoint screen.
/// </summary>
public class FitCards : MonoBehaviour
{
    public CardUI[] slotCards;
    public GameObject playBtn;

    private bool weldarixOrBoss = true;

    public void SetWeldarixOrBoss(bool isWeldarix)
    {
        weldarixOrBoss = isWeldarix;
        List<CardDefinition> equiped = isWeldarix ? Singleton<GameController>.Instance.SelectedCards : Singleton<GameController>.Instance.SelectedBossCards;
        for (int i = 0; i < slotCards.Length; i++)
        {
            CardDefinition card = equiped.Find(c => (int)c.Slot == i);
            slotCards[i].gameObject.SetActive(card != null);
            if (card != null)
            {
                slotCards[i].SetCardUI(card.ID, CardUI.InScene.CardList);
                slotCards[i].SwitchStatus(isWeldarix);
            }
        }
    }

    public void SetShowPlayBtn(bool show)
    {
        playBtn.SetActive(show);
    }

    public void OnPlayClicked()
    {
        SceneSingleton<UIManage>.Instance.HideFitCard();
        if (!weldarixOrBoss)
        {
            // The defence's play button fights no one chosen: ArenaHandler.StartBattle takes the nearest rival.
            Singleton<GameState>.Instance.ArenaOffice.CurrentOpponent = null;
        }
        SceneSingleton<UIManage>.Instance.OpenCheckPointsReady(weldarixOrBoss);
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideFitCard();
    }
}
