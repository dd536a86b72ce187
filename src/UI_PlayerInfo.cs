/*
 * Shows and upgrades the current character: level label, grade stars, skills and a hero model,
 * with coin level-ups, gem purchases up to the grade cap, and a grade-up dialog. ReFreshInfo
 * recomputes cached level data and eligibility flags, and each purchase callback calls it before
 * redrawing. OnEnable sets the order: OnOpen picks the character, SetInfo refreshes and draws,
 * InitEvery resets the panel transform, and the coroutine plays the entrance. Start creates both
 * dialogs and subscribes ReFreshInfo, SetStars and SetSkill to the grade-up dialog's finish event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerInfo : MonoBehaviour
{
    public Text Level;
    public Text uplevelDiamondsCost;
    public Text uplevelCoinCost;
    public GameObject stars;
    public GameObject[] playerSkill;
    /// <summary>
    /// level, grade, maxlevel, totalMaxLevel and nowLevelCost are caches written only by
    /// ReFreshInfo and read by the purchase and prompt methods.
    /// </summary>
    private int level;
    private int grade;
    public int nowCharacterID = -1;
    private int maxlevel;
    private int totalMaxLevel;
    private int nowLevelCost;
    /// <summary>
    /// levelup: the level can still rise under the current grade. jinjie: the grade is below the
    /// selected character's max grade.
    /// </summary>
    private bool levelup = false;
    private bool jinjie = false;
    public BagShowModelManage showModel;
	public GameObject upGradeDialog;
	public UI_UpGradePlayer upGradeScript;
	public GameObject uplevelDialog;
	public UI_UpLevelPlayer uplevelScript;

	public RectTransform main;
    private List<int> ownCharactersID = new List<int>();


    //delegates
    public delegate void finishUp();

    public event Action showAnimationDone;

    void Start()
    {
		upGradeDialog = SceneSingleton<UIManage>.Instance.CreateUpGradePlayer();
		upGradeScript = upGradeDialog.GetComponent<UI_UpGradePlayer>();
		uplevelDialog = SceneSingleton<UIManage>.Instance.CreateUpLevelPlayer();
		uplevelScript = uplevelDialog.GetComponent<UI_UpLevelPlayer>();
		uplevelScript.playerinfo = this;
        // Delegates run in subscription order, so after a grade-up the caches refresh first and
        // the stars and skills then draw from the new grade.
        upGradeScript.finishUpGradeListener += new UI_UpGradePlayer.finishUp(ReFreshInfo);
        upGradeScript.finishUpGradeListener += new UI_UpGradePlayer.finishUp(SetStars);
        upGradeScript.finishUpGradeListener += new UI_UpGradePlayer.finishUp(SetSkill);
        upGradeScript.playerinfo = this;
    }

    void OnEnable()
    {
        OnOpen();
        SetInfo();
        InitEvery();
        StartCoroutine(DoAnimationApproach());
    }

    public void OnOpen()
    {
        if (ownCharactersID != null)
            ownCharactersID.Clear();
        // The id list is cleared and rebuilt from the owned characters on every open.
        foreach (CharacterManager.CharacterData character in Singleton<GameState>.Instance.OwnedCharacters.GetOwnedCharaters())
        {
            ownCharactersID.Add(character.charId);
        }

        nowCharacterID = Singleton<GameState>.Instance.CurrentCharacter;
    }

    public void ClosePlayerInfo()
    {
        SceneSingleton<UIManage>.Instance.HidePlayerInfo();
    }

    public void SetInfo()
    {
        ReFreshInfo();
        Level.text = "lv." + level + "/" + totalMaxLevel;
        SetStars();
        SetSkill();
        showModel.SetLayer(3);
        showModel.CreateHeroModele(nowCharacterID);
    }

    public void UpLevel()
    {
        Singleton<GameState>.Instance.ShoppingCart.BuyItemByCoin(nowLevelCost, LevelCallback);
    }

    private void LevelCallback(bool success)
    {
        if (!success)
        {
            checkError();
            return;
        }
        // The level rises by one only after the coin payment succeeds. Caches and the label are
        // then refreshed, and the level-up dialog closes.
        Singleton<GameState>.Instance.OwnedCharacters.UplevelCharacter(nowCharacterID, 1);
        ReFreshInfo();
        Level.text = "lv." + level + "/" + totalMaxLevel;
        SetSkill();
        SceneSingleton<UIManage>.Instance.ShowUpLevel(UI_UpLevelSuccess.tittleStyle.uplevel);
        CloseLevelPrompt();
    }

    public void UpMaxLevel()
    {
        SceneSingleton<UIManage>.Instance.promptBox.SetActive(false);
        
        var levelUpCost = GameDatas.configs;
        int cost = 0;
        // Sums the coin cost of each step from the current level up to the grade cap.
        for (int i = level; i < maxlevel; i++)
            cost += levelUpCost.GetCharacterLevelUpCost(i);
		// Converts to gems as cost / 300 rounded down, plus one: 599 coins cost 2 gems, 600 and
		// 650 cost 3, and a zero sum still costs 1.
		var gemCost = (cost + 300) / 300;

		Singleton<GameState>.Instance.ShoppingCart.BuyItemByGem(gemCost, MaxLevelCallback);
    }

    private void MaxLevelCallback(bool success)
    {
        if (success == true)
        {
            // Raises the character by the whole gap to the grade cap in one call.
            Singleton<GameState>.Instance.OwnedCharacters.UplevelCharacter(nowCharacterID, maxlevel - level);
            ReFreshInfo();
            Level.text = "lv." + level + "/" + totalMaxLevel;
            SetSkill();
            SceneSingleton<UIManage>.Instance.ShowUpLevel(UI_UpLevelSuccess.tittleStyle.uplevel);
        }
        else
        {
            checkError();
        }
    }

    void checkError()
    {
        SceneSingleton<UIManage>.Instance.promptBoxScript.OffLine();
    }

    private void SetSkill()
    {
        CharacterDefinition.Skill[] nowCharacterSkill = CharacterDefinitions.GetCharacterDefinition(nowCharacterID).skills;
        // playerSkill needs at least as many slots as the character has skills. Each slot gets its
        // skill, the level, cap and grade, and a locked state derived from the grade.
        for (int i = 0, length = nowCharacterSkill.Length; i < length; i++)
        {
            playerSkill[i].GetComponent<UI_SetPlayerInfo_Skill>().
                SetPage1Info(nowCharacterSkill[i], level, maxlevel, grade, nowCharacterSkill[i].IsLocked(grade));
            
            playerSkill[i].SetActive(true);   
        }
    }

    public void UpGrade()
    {
		if (jinjie)
        {
			upGradeDialog.SetActive(true);
			upGradeScript.SetInfo(nowCharacterID);
        }
        else
        {
			string content = Translatable.GetTranslation("Prompt.CantGradeUp");
            setPromptBox(content);
        }
    }

    private void ReFreshInfo()
    {
		var gameData = GameDatas.configs;
        level = Singleton<GameState>.Instance.OwnedCharacters.GetCharacterLevel(nowCharacterID);
        grade = Singleton<GameState>.Instance.OwnedCharacters.GetCharacterGrade(nowCharacterID);
        // maxlevel is the cap for the current grade; totalMaxLevel is the cap for the selected
        // character's highest grade, shown as the y in lv.x/y.
        maxlevel = gameData.GetCharacterLevelCap(grade);
        int selectedMaxGrade = Singleton<GameController>.Instance.SelectedCharacter.maxGrade; 
        totalMaxLevel = gameData.GetCharacterLevelCap(selectedMaxGrade);
        levelup = gameData.IsAbleToLevelUp(level, grade);
        if (levelup)
            nowLevelCost = gameData.GetCharacterLevelUpCost(level);
        jinjie = grade < selectedMaxGrade;
    }

    private void SetStars()
    {
        int i = 0;
        // Shows one star per grade and hides the rest up to three, so the stars object needs at
        // least three children.
        for (; i < grade; i++)
        {
            stars.transform.GetChild(i).gameObject.SetActive(true);
        }
        for (; i < 3; i++)
        {
            stars.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void setPromptBox(string tishi )
    {
		
    }

	public void setPromptBox(){
	}

    private void Exit()
    {
        SceneSingleton<UIManage>.Instance.promptBoxScript.hide();
    }

    private void GoToBuyCoins()
    {
        SceneSingleton<UIManage>.Instance.promptBoxScript.hide();
    }

    private void GoToBuyGem()
    {
        SceneSingleton<UIManage>.Instance.promptBoxScript.hide();

        SceneSingleton<UIManage>.Instance.OpenGemShop();
    }

    /// <summary>
    /// Opens the level-up dialog when levelup is true. Otherwise the prompt text depends on whether
    /// a grade-up is still possible; if not, a fixed literal message is used.
    /// </summary>
    public void UpLevelPromptBox()
    {
        if (levelup == true)
        {
			uplevelDialog.SetActive(true);
			uplevelScript.SetInfo(nowCharacterID);
        }
        else if (jinjie == true)
        {
			string content = Translatable.GetTranslation("Prompt.CantLevelUp");
            setPromptBox(content);
        }
        else
        {
            string content = "角色已经满级";
            setPromptBox(content);
        }
    }

	public void MaxLevelPromptBox(){
		if(levelup == true){
		}else if(jinjie == true){
			string content = Translatable.GetTranslation("Prompt.CantLevelUp");
			setPromptBox(content);
		}else{
			string content = "角色已满级";
			setPromptBox(content);
		}
	}

	public void CloseLevelPrompt(){
		uplevelDialog.SetActive(false);
	}

    IEnumerator DoAnimationApproach()
    {
        // Jumps and scales up over 0.5 s, squashes Y to 0.8, stretches it to 1.1 while settling 10
        // units lower, then returns to 1. showAnimationDone fires after about 0.65 s in total.
        main.DOLocalJump(new Vector3(0, -320, 0), 300, 1, 0.5f);
        main.DOScale(1, 0.5f);
        yield return new WaitForSeconds(0.4f);
        main.DOScaleY(0.8f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        main.DOLocalMove(new Vector3(0, -310, 0), 0.1f);
        main.DOScaleY(1.1f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        main.DOScaleY(1, 0.05f);
        yield return new WaitForSeconds(0.05f);
        if (showAnimationDone != null)
            showAnimationDone();
    }

    private void InitEvery()
    {
        // Sets the entrance start state, off to one side at zero scale, which the jump and scale
        // tweens then animate from.
        main.anchoredPosition = new Vector3(-360, -500, 0);
        main.localScale = new Vector3(0, 0, 0);
    }
}
