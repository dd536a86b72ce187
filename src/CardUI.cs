using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card tile: face, name, level, an equipped mark for the shown side (hero or boss defence) and
/// an upgrade mark. A tap opens the card's detail.
/// </summary>
public class CardUI : MonoBehaviour
{
    /// <summary>
    /// The screen the tile sits in; the detail view offers upgrading in the card list and equipping
    /// in the checkpoint screen.
    /// </summary>
    public enum InScene
    {
        CardList,
        CheckpointsReady
    }

    public Image cardImage;
    public Text nameText;
    public Text levelText;
    public GameObject equipedMark;
    public GameObject upgradeMark;

    private string cardId;
    private InScene inScene;
    private bool isShowUpgradeInfo;
    private bool weldarixOrBoss = true;

    public string CardId
    {
        get { return cardId; }
    }

    public void SetCardUI(string id, InScene scene, bool isShowUpgradeInfo = false)
    {
        cardId = id;
        inScene = scene;
        weldarixOrBoss = true;
        this.isShowUpgradeInfo = isShowUpgradeInfo;
        CardDefinition def = CardDefinitions.GetDefinitionForCardId(id);
        cardImage.sprite = def.GetCardFace();
        nameText.text = def.Name.Translate();
        int level = Singleton<GameState>.Instance.cardManage.GetCardLevel(id);
        levelText.text = level > 0 ? "Lv." + level : string.Empty;
        upgradeMark.SetActive(isShowUpgradeInfo && Singleton<GameState>.Instance.cardManage.CanUpGrade(id));
        RefreshEquipedMark();
    }

    /// <summary>
    /// true shows the hero's equipment, false the boss defence.
    /// </summary>
    public void SwitchStatus(bool isWeldarix)
    {
        weldarixOrBoss = isWeldarix;
        RefreshEquipedMark();
    }

    public void UpGradeReset()
    {
        SetCardUI(cardId, inScene, isShowUpgradeInfo);
    }

    public bool IsEquiped()
    {
        return Contains(Singleton<GameController>.Instance.SelectedCards);
    }

    public bool IsBossEquiped()
    {
        return Contains(Singleton<GameController>.Instance.SelectedBossCards);
    }

    private bool Contains(List<CardDefinition> cards)
    {
        return cards.Exists(c => c.ID == cardId);
    }

    private void RefreshEquipedMark()
    {
        equipedMark.SetActive(weldarixOrBoss ? IsEquiped() : IsBossEquiped());
    }

    public void ShowCardMsg()
    {
        if (inScene == InScene.CheckpointsReady)
        {
            SceneSingleton<UIManage>.Instance.checkPointScript.SelectedCardId = cardId;
        }
        int level = Singleton<GameState>.Instance.cardManage.GetCardLevel(cardId);
        SceneSingleton<UIManage>.Instance.ShowCardMsgView(cardId, weldarixOrBoss, inScene, level);
    }
}
