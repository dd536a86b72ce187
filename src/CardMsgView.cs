/*
 * Fills the card panel from the card definition, the owned card in GameState and the upgrade cost
 * table, and keeps the id and scene for the buttons. An upgrade goes through CardUpLvHandle. On
 * success the callback redraws the panel at the new level and tells the card chooser. The
 * weldarixOrBoss argument is never read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card detail: face, name, level and fragments. From the card list an owned card can be upgraded;
/// from the checkpoint screen the card can be equipped.
/// </summary>
public class CardMsgView : MonoBehaviour
{
    public Image cardImage;
    public Text nameText;
    public Text levelText;
    public Text fragsText;
    public Button upgradeButton;
    public Text upgradeCostText;
    public Button equipButton;

    private string cardId;
    private CardUI.InScene inScene;

    public void SetView(string id, bool weldarixOrBoss, CardUI.InScene scene, int cardLevel)
    {
        cardId = id;
        inScene = scene;
        CardDefinition def = CardDefinitions.GetDefinitionForCardId(id);
        cardImage.sprite = def.GetCardFace();
        nameText.text = def.Name.Translate();
        levelText.text = "Lv." + cardLevel;
        CardManage.Card card = Singleton<GameState>.Instance.cardManage.GetCard(id);
        List<int> cost = GameDatas.cards.GetCardUpgradeCost(def.Type, cardLevel);
        // Owned fragments over cost[0], with a missing card counted as 0. For example, 7 fragments
        // and a cost of [10, 500] show "7/10" and "500". A null cost shows only "7" and an empty
        // price.
        fragsText.text = (card == null ? 0 : card.frags) + (cost == null ? string.Empty : "/" + cost[0]);
        upgradeCostText.text = cost == null ? string.Empty : cost[1].ToString();
        // The button appears only in the card list, for an owned card that has a cost. Whether it
        // can be pressed is decided separately by CanUpGrade.
        upgradeButton.gameObject.SetActive(scene == CardUI.InScene.CardList && card != null && cost != null);
        upgradeButton.interactable = Singleton<GameState>.Instance.cardManage.CanUpGrade(id);
        equipButton.gameObject.SetActive(scene == CardUI.InScene.CheckpointsReady && card != null);
    }

    public void OnUpgradeClicked()
    {
        CardDefinition def = CardDefinitions.GetDefinitionForCardId(cardId);
        // The cost is recomputed from the level stored in GameState, not from the level that was
        // displayed.
        List<int> cost = GameDatas.cards.GetCardUpgradeCost(def.Type, Singleton<GameState>.Instance.cardManage.GetCardLevel(cardId));
        // This reads cost[1] without a null check; it relies on the button being hidden when there
        // is no cost.
        new CardUpLvHandle().UpCardLevel(UpgradeCallback, cardId, cost[1], 0, inScene);
    }

    private void UpgradeCallback(bool success, string id, int level, CardUI.InScene scene)
    {
        if (!success)
        {
            return;
        }
        SetView(id, true, scene, level);
        UIManage ui = SceneSingleton<UIManage>.Instance;
        if (ui.chooseCardsScript != null)
        {
            ui.chooseCardsScript.UpGradeReset(id);
        }
    }

    public void OnEquipClicked()
    {
        SceneSingleton<UIManage>.Instance.checkPointScript.EquipCard();
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideCardMsgView();
    }
}
