/*
 * Fills one skill slot of a player info page. SetPage1Info shows the skill icon, the effect text
 * worked out from skill, level and grade, and an unlock hint built from skill.unlockGrade.
 * SetPage1Empty hides the icon and blanks the texts for a slot with no skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SetPlayerInfo_Skill : MonoBehaviour {

	public Image page1Image;
	
	public Text page1Skillname;

	public Text page1SkillEffectText;

	public Text page1SkillEffectNum;

	public Text page1SkillUnLock;

    public Material hui;

	public void SetPage1Info(CharacterDefinition.Skill skill, int level, int maxlevel, int grade, bool isLocked)
	{
		page1Image.gameObject.SetActive (true);

		float skillValue = Singleton<GameState>.Instance.GetCharacterSkillValue(skill, level, grade);
		page1SkillEffectText.text = Translatable.GetTranslationWithParameter("Chars.Skill." + skill.effectId, skillValue.ToString (), false);
		page1SkillUnLock.text = "角色升星至" + skill.unlockGrade.ToString() + "星后解锁";

		page1Image.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetSkillSprite (skill.spriteName);

		// A locked skill gets the hui material on its icon and shows the unlock hint; an unlocked
		// one resets the material to null and hides the hint.
		if (isLocked) {
			page1Image.material = hui;
			page1SkillUnLock.gameObject.SetActive(true);
		} else {
			page1Image.material = null;
			page1SkillUnLock.gameObject.SetActive(false);
		}
	}

	public void SetPage1Empty()
	{
		page1Image.gameObject.SetActive (false);
		page1SkillEffectText.text = " ";
		page1SkillUnLock.text=" ";
	}

	

}
