/*
 * Character level-up panel: SetInfo shows the model, the current and next level, the level-up cost
 * and, for each skill unlocked at the current grade, its effect text with its value now and at the
 * next level. UpLevel passes the actual level-up on to playerinfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_UpLevelPlayer : MonoBehaviour {
    public BagShowModelManage showModel;
    public Text nowLevel;
    public Text nextLevel;
    public Text levelCost;
    public Image levelUpType;
    public Text[] skillEffect;
    public Text[] skillEffectUp;
    public UI_PlayerInfo playerinfo;
    private int nowGrade;
    private int nowlevel;
    public void SetInfo(int id) {
        showModel.SetLayer(5);
        showModel.CreateHeroModele(id);
        nowGrade = Singleton<GameState>.Instance.OwnedCharacters.GetCharacterGrade(id);
        nowlevel = Singleton<GameState>.Instance.OwnedCharacters.GetCharacterLevel(id);
        nowLevel.text = "LV." + nowlevel;
        nextLevel.text = "LV." + (nowlevel + 1);
        var skills = CharacterDefinitions.GetCharacterDefinition(id).skills;
        var length = skills.Length;
        int i;
        // Counts unlocked skills up to the first locked one, so i ends as that count. Example: if
        // skill 2 is the first locked, only skills 0 and 1 get rows.
        for (i = 0; i < length; i++) {
            if (skills[i].IsLocked(nowGrade)) {
                break;
            }
        }
        int j;
        for (j = 0; j < i; j++) {
            skillEffect[j].gameObject.SetActive(true);
            var effect = Translatable.GetTranslation("Chars.Skill." + skills[j].effectId, false);
            // Removes the "<amount>%" placeholder from the translated text, since the values are
            // shown separately in skillEffectUp.
            effect = effect.Replace("<amount>%", string.Empty);
            skillEffect[j].text = effect;
            // Shows the skill value at nowlevel and at nowlevel + 1 for the same grade, as in
            // "10%→12%".
            skillEffectUp[j].text = Singleton<GameState>.Instance.GetCharacterSkillValue(skills[j], nowlevel, nowGrade) + "%" + "→" + Singleton<GameState>.Instance.GetCharacterSkillValue(skills[j], nowlevel + 1, nowGrade) + "%";
        }
        // Hides the remaining rows up to three, so skillEffect needs three entries; only the
        // skillEffect objects are hidden here, not the skillEffectUp texts.
        for (; j < 3; j++) {
            skillEffect[j].gameObject.SetActive(false);
        }
        levelCost.text = GameDatas.configs.GetCharacterLevelUpCost(nowlevel).ToString();
    }
    /// <summary>
    /// 升级
    /// </summary>
    public void UpLevel() {
        playerinfo.UpLevel();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void Close() {
        gameObject.SetActive(false);
    }
}
