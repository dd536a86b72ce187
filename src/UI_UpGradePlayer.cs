/*
 * Character grade-up panel. SetInfo records the character id and shows its model, its level
 * against the grade's level cap, the next skill to unlock, and the current and next grade stars,
 * and caches the gem cost. UpGrade re-reads level and grade, checks eligibility, pays with gems,
 * upgrades the character, raises finishUpGradeListener and closes; when the character is not
 * eligible it shows a prompt through playerinfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_UpGradePlayer : MonoBehaviour {
    public BagShowModelManage showModel;
    public Text level;
    public Text skillinfo;
    public Text upGradeCost;
    public Text haveGem;
    public Image skillImage;
    public Transform nowStar;
    public Transform nextStar;
    public UI_PlayerInfo playerinfo;
    /// <summary>
    /// Cached in SetInfo and charged by UpGrade, so SetInfo must run first for the same character.
    /// </summary>
    private int nowGradeCost;
    private int nowlevel;
    private int nowGrade;
    private int maxlevel;
    private int id;

    /// <summary>
    /// Raised from UpGrade once the grade-up is allowed and paid; the panel closes right after.
    /// </summary>
    public delegate void finishUp();

    public event finishUp finishUpGradeListener;

    public void SetInfo(int id) {
        this.id = id;
        showModel.SetLayer(5);
        showModel.CreateHeroModele(id);
        nowGrade = Singleton<GameState>.Instance.OwnedCharacters.GetCharacterGrade(id);
        nowGradeCost = (int)GameDatas.configs.GetCharacterGradeUpCost(nowGrade).amount;
        nowlevel = Singleton<GameState>.Instance.OwnedCharacters.GetCharacterLevel(id);
        maxlevel = GameDatas.configs.GetCharacterLevelCap(nowGrade);
        level.text = "等级上限:" + nowlevel + "/" + maxlevel;
        var nextUnlockSkill = CharacterDefinitions.GetCharacterDefinition(id).skills;
        var skillCount = nextUnlockSkill.Length;
        int index;
        // Scans from the last skill back to the last one unlocked at the current grade; index ends
        // at -1 when every skill is locked. Example: 4 skills with the first two unlocked gives
        // index 1, so skill 2 is shown as the next unlock.
        for (index = skillCount - 1; index >= 0; index--) {
            if (!nextUnlockSkill[index].IsLocked(nowGrade))
                break;
        }
        //如果有下一个技能
        if (index != (skillCount - 1)) {
            skillImage.gameObject.SetActive(true);
            skillinfo.gameObject.SetActive(true);
            skillImage.sprite = UI_SpritesManager.Instance.GetSkillSprite(nextUnlockSkill[index + 1].spriteName);
            skillinfo.text = Translatable.GetTranslation(nextUnlockSkill[index + 1].introduceId, false);
        }
        else {
            skillImage.gameObject.SetActive(false);
            skillinfo.gameObject.SetActive(false);
        }

        //设置星星的数量
        for (index = 0; index < nowGrade; index++) {
            nowStar.GetChild(index).gameObject.SetActive(true);
        }
        // Star rows run up to SelectedCharacter.maxGrade, so nowStar and nextStar need at least
        // that many children.
        for (; index < Singleton<GameController>.Instance.SelectedCharacter.maxGrade; index++) {
            nowStar.GetChild(index).gameObject.SetActive(false);
        }
        // Next-grade stars show one more than the current grade, capped at maxGrade. Example:
        // grade 2 of 5 shows 3 stars; grade 5 of 5 shows 5.
        int starNum = (nowGrade < Singleton<GameController>.Instance.SelectedCharacter.maxGrade) ? nowGrade + 1 : Singleton<GameController>.Instance.SelectedCharacter.maxGrade;
        for (index = 0; index < starNum; index++) {
            nextStar.GetChild(index).gameObject.SetActive(true);
        }
        for (; index < Singleton<GameController>.Instance.SelectedCharacter.maxGrade; index++) {
            nextStar.GetChild(index).gameObject.SetActive(false);
        }
        upGradeCost.text = nowGradeCost.ToString();
    }
    /// <summary>
    /// 升级
    /// </summary>
    public void UpGrade() {
        nowlevel = Singleton<GameState>.Instance.OwnedCharacters.GetCharacterLevel(id);
        nowGrade = Singleton<GameState>.Instance.OwnedCharacters.GetCharacterGrade(id);
        // Re-reads level and grade so the eligibility check uses current values rather than those
        // cached by SetInfo.
        var upgrade = GameDatas.configs.IsAbleToGradeUp(nowlevel, nowGrade, Singleton<GameController>.Instance.SelectedCharacter.maxGrade);
        if (upgrade) {
            // On a failed gem purchase only the offline prompt is shown; the upgrade, the event
            // and the close happen only after success.
            Singleton<GameState>.Instance.ShoppingCart.BuyItemByGem(nowGradeCost, success => {
                if (!success) {
                    SceneSingleton<UIManage>.Instance.promptBoxScript.OffLine();
                    return;
                }
                Singleton<GameState>.Instance.OwnedCharacters.UpgradeCharacter(id);
                if (finishUpGradeListener != null) {
                    finishUpGradeListener();
                }
                Close();
            });
        }
        else {
            // The default prompt is filled with maxlevel from SetInfo; when the level already
            // equals that cap, the other prompt key is used instead.
            var message = Translatable.GetTranslationWithParameter("Prompt.CharCantUpGrade", maxlevel + "", false);
            if ((maxlevel == nowlevel)) {
                message = Translatable.GetTranslationWithParameter("Prompt.CantGradeUp", maxlevel + "", false);
            }
            playerinfo.setPromptBox(message);
        }
    }

    public void PromptClose() {
        showModel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void Close() {
        gameObject.SetActive(false);
    }
}
