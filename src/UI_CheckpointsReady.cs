using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen before a run (story level, endless, match or PvP fight) and the PvP defence editor.
/// The bag lists the owned cards on three pages (pet, item, mount), side by side in a scroll view;
/// a card's detail can equip it in its slot for the hero, or for the boss defence in the editor.
/// </summary>
public class UI_CheckpointsReady : MonoBehaviour
{
    private enum Mode
    {
        Level,
        Endless,
        Match,
        PVP,
        Defense
    }

    public Text titleText;
    public Text infoText;
    public ScrollRect bagScroll;
    public Transform[] bagPages;
    public GameObject[] bagPageButtons;
    public GameObject cardPrefab;
    public CardUI[] equipSlots;
    public GameObject beginBtnObj;
    public GameObject confirmBtnObj;
    public GameObject rankBtnObj;
    public UIFadOutRect cardListFadOut;

    public event Action EquipCardSuccessListener;

    private Mode mode;
    private MatchType matchType;
    private int currentPage;

    /// <summary>
    /// The card whose detail was opened last from this screen; EquipCard equips it.
    /// </summary>
    public string SelectedCardId { get; set; }

    private bool IsBossSide
    {
        get { return mode == Mode.Defense; }
    }

    public void SetLevelInfo()
    {
        int[] level = Singleton<GameState>.Instance.pveHandler.SelectLevel;
        Open(Mode.Level, (level[1] + 1) + "-" + (level[2] + 1), string.Empty);
    }

    public void SetEndlessInfo()
    {
        ClassicHandler classic = Singleton<GameState>.Instance.classicHandler;
        Open(Mode.Endless, "UI.Checkpoint.Endless".Translate(), Translatable.GetTranslationWithParameter("UI.Checkpoint.BestScore", classic.userRankEntry.score));
    }

    public void SetMatchInfo(MatchType type)
    {
        matchType = type;
        Open(Mode.Match, ("UI.Match." + type).Translate(), string.Empty);
    }

    public void SetPVPInfo()
    {
        RankingPlayerInfo opponent = Singleton<GameState>.Instance.ArenaOffice.CurrentOpponent;
        Open(Mode.PVP, "UI.Checkpoint.PvP".Translate(), opponent == null ? string.Empty : opponent.rankInfo.name);
    }

    public void SetEquipCard()
    {
        Open(Mode.Defense, "UI.Checkpoint.Defense".Translate(), string.Empty);
    }

    private void Open(Mode newMode, string title, string info)
    {
        mode = newMode;
        titleText.text = title;
        infoText.text = info;
        beginBtnObj.SetActive(mode != Mode.Defense);
        confirmBtnObj.SetActive(mode == Mode.Defense);
        rankBtnObj.SetActive(mode == Mode.Endless || mode == Mode.Match);
        BuildBag();
        RefreshBag(0);
        Singleton<CustomSequenceManager>.Instance.CustomSequenceEventOccurred("TE_IntoCheckpointReady");
    }

    private void BuildBag()
    {
        foreach (Transform page in bagPages)
        {
            for (int i = page.childCount - 1; i >= 0; i--)
            {
                // Detached at once, so the first card of a page is the new one in this frame.
                Transform child = page.GetChild(i);
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }
        List<CardManage.Card> cards = Singleton<GameState>.Instance.cardManage.GetAllCard();
        cards.Sort((a, b) => string.CompareOrdinal(a.cardId, b.cardId));
        foreach (CardManage.Card card in cards)
        {
            int slot = (int)CardDefinitions.GetDefinitionForCardId(card.cardId).Slot;
            if (slot >= bagPages.Length)
            {
                continue;
            }
            GameObject tile = Instantiate(cardPrefab);
            tile.transform.SetParent(bagPages[slot]);
            Utility.ResetRectTransform(tile);
            tile.SetActive(true);
            CardUI cardUI = tile.GetComponent<CardUI>();
            cardUI.SetCardUI(card.cardId, CardUI.InScene.CheckpointsReady);
            cardUI.SwitchStatus(!IsBossSide);
        }
        RefreshEquipSlots();
    }

    private void RefreshEquipSlots()
    {
        List<CardDefinition> equiped = EquipedCards(IsBossSide);
        for (int i = 0; i < equipSlots.Length; i++)
        {
            CardDefinition card = equiped.Find(c => (int)c.Slot == i);
            equipSlots[i].gameObject.SetActive(card != null);
            if (card != null)
            {
                equipSlots[i].SetCardUI(card.ID, CardUI.InScene.CheckpointsReady);
            }
        }
    }

    private static List<CardDefinition> EquipedCards(bool boss)
    {
        return boss ? Singleton<GameController>.Instance.SelectedBossCards : Singleton<GameController>.Instance.SelectedCards;
    }

    /// <summary>
    /// Scrolls the bag to the page; the page tab of the shown page is marked.
    /// </summary>
    public void RefreshBag(int page)
    {
        currentPage = page;
        bagScroll.horizontalNormalizedPosition = bagPages.Length > 1 ? (float)page / (bagPages.Length - 1) : 0f;
        for (int i = 0; i < bagPageButtons.Length; i++)
        {
            bagPageButtons[i].GetComponent<Button>().interactable = i != page;
        }
    }

    /// <summary>
    /// A drag that ends between pages settles on the nearest one.
    /// </summary>
    public void OnScrollRectEndDrag()
    {
        RefreshBag(Mathf.RoundToInt(bagScroll.horizontalNormalizedPosition * (bagPages.Length - 1)));
    }

    public CardUI GetFirstCardByPageNum(int page)
    {
        return bagPages[page].childCount > 0 ? bagPages[page].GetChild(0).GetComponent<CardUI>() : null;
    }

    /// <summary>
    /// Puts the selected card into its slot on the edited side; the other side is sent unchanged.
    /// </summary>
    public void EquipCard()
    {
        SceneSingleton<UIManage>.Instance.HideCardMsgView();
        CardDefinition selected = CardDefinitions.GetDefinitionForCardId(SelectedCardId);
        List<string> edited = new List<string>();
        foreach (CardDefinition card in EquipedCards(IsBossSide))
        {
            if (card.Slot != selected.Slot)
            {
                edited.Add(card.ID);
            }
        }
        edited.Add(selected.ID);
        List<string> other = EquipedCards(!IsBossSide).ConvertAll(c => c.ID);
        string[] weldarixCards = (IsBossSide ? other : edited).ToArray();
        string[] bossCards = (IsBossSide ? edited : other).ToArray();
        new CardUpLvHandle().EquipCard(EquipCardCallback, weldarixCards, bossCards);
    }

    private void EquipCardCallback(bool success)
    {
        if (!success)
        {
            return;
        }
        BuildBag();
        RefreshBag(currentPage);
        if (EquipCardSuccessListener != null)
        {
            EquipCardSuccessListener();
        }
    }

    public void OnPageClicked(int page)
    {
        RefreshBag(page);
    }

    public void OnRankClicked()
    {
        SceneSingleton<UIManage>.Instance.OpenEndlessRankView(mode == Mode.Endless);
    }

    /// <summary>
    /// Chooses an owned consumable for the run, or takes the choice back; one not owned opens its
    /// buy window.
    /// </summary>
    public void OnConsumableClicked(int type)
    {
        ConsumableType consumable = (ConsumableType)type;
        GameState state = Singleton<GameState>.Instance;
        if (state.ConsumableManager.IsConsumableActive(consumable))
        {
            state.ConsumableManager.DeactivateConsumable(consumable);
        }
        else if (state.ConsumablesStorage.GetConsumableCount(consumable) > 0)
        {
            state.ConsumableManager.ActivateConsumable(consumable);
        }
        else
        {
            SceneSingleton<UIManage>.Instance.OpenConsumablesShop(consumable);
        }
    }

    public void ResetCardlistFadout()
    {
        cardListFadOut.SetfadOutMaterial();
    }

    public void BeginGame()
    {
        GameState state = Singleton<GameState>.Instance;
        switch (mode)
        {
            case Mode.Level:
                int[] level = state.pveHandler.SelectLevel;
                state.MissionStatus.InstantiateActiveMission(level[1], level[2], (LevelDifficulty)level[0]);
                state.pveHandler.Start(LevelStartCallback, false);
                break;
            case Mode.Endless:
                state.classicHandler.PlayTheGame();
                break;
            case Mode.Match:
                state.matchHandler.StartMatch(matchType);
                break;
            case Mode.PVP:
                state.ArenaOffice.StartBattle();
                break;
        }
    }

    /// <summary>
    /// The mission is set up before the level starts, because the running scene reads it.
    /// </summary>
    private void LevelStartCallback(bool success)
    {
        if (!success)
        {
            return;
        }
        Mission mission = Singleton<GameState>.Instance.MissionStatus.CurrentActiveMission;
        GameController.CurrentGameMode = GameController.GameMode.Mission;
        GameInitializer.currentWorldType = WorldType.Normal;
        GameInitializer.currentDiffIndex = mission.Difficulty;
        GameInitializer.currentRegionIndex = mission.RegionIndex;
        GameInitializer.currentSubLvIndex = mission.SubIndex;
        Singleton<GameController>.Instance.GoToRunningScene(true);
    }

    public void OnConfirmClicked()
    {
        Close();
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideCheckPointsReady();
    }
}
