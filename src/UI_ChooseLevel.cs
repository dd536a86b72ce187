using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The story map of one region: up to six level buttons, the endless entry and the star chest.
/// A level opens once the one before it is cleared; the buttons slide up each time the map is set.
/// </summary>
public class UI_ChooseLevel : AnimationViewBase
{
    public Text regionText;
    public Transform[] sixLevelBtnGameObject;
    public GameObject starBoxAnimation;
    public GetRewardsView rewardsView;

    public event Action LevelButtonViewMoveUpCompleteListener;

    private int difficulty;
    private int region;

    /// <summary>
    /// A negative region keeps the region of the selected level; a level index of 0 or more
    /// selects that level.
    /// </summary>
    public void SetMissionWithInfo(int difficulty, int regionIndex, int subIndex)
    {
        PveHandler pve = Singleton<GameState>.Instance.pveHandler;
        this.difficulty = difficulty;
        region = regionIndex >= 0 ? regionIndex : pve.SelectLevel[1];
        if (subIndex >= 0)
        {
            pve.SetSelectLevel(difficulty, region, subIndex);
        }
        RefreshLevels();
        ShowView();
    }

    protected override void ViewShown()
    {
        if (LevelButtonViewMoveUpCompleteListener != null)
        {
            LevelButtonViewMoveUpCompleteListener();
        }
    }

    private void RefreshLevels()
    {
        regionText.text = Translatable.GetTranslationWithParameter("UI.ChooseLevel.Region", region + 1);
        int count = GameDatas.levels.GetRegionLevelCount(region);
        for (int i = 0; i < sixLevelBtnGameObject.Length; i++)
        {
            Transform button = sixLevelBtnGameObject[i];
            button.gameObject.SetActive(i < count);
            button.GetComponent<Button>().interactable = IsLevelUnlocked(region, i);
            button.GetComponentInChildren<Text>(true).text = (region + 1) + "-" + (i + 1);
        }
        SetStarBoxAnimation();
    }

    /// <summary>
    /// The last cleared stage counts from 1 (difficulty * 10000 + region * 100 + level, all
    /// 1-based), so a level is open when the stage before it is cleared.
    /// </summary>
    private bool IsLevelUnlocked(int regionIndex, int subIndex)
    {
        GameController.LastSucceedStage stage = Singleton<GameController>.Instance.lastSucceedStage;
        int cleared = stage.difficulty * 10000 + stage.regionIndex * 100 + stage.subIndex;
        int previous = subIndex > 0
            ? StageId(regionIndex, subIndex - 1)
            : StageId(regionIndex - 1, GameDatas.levels.GetRegionLevelCount(regionIndex - 1) - 1);
        return (regionIndex == 0 && subIndex == 0) || cleared >= previous;
    }

    private int StageId(int regionIndex, int subIndex)
    {
        return (difficulty + 1) * 10000 + (regionIndex + 1) * 100 + subIndex + 1;
    }

    /// <summary>
    /// The chest glows while one of the region's star chests can be claimed.
    /// </summary>
    public void SetStarBoxAnimation()
    {
        bool claimable = false;
        for (int i = 0; i < 3; i++)
        {
            claimable |= Singleton<GameState>.Instance.pveHandler.GetChestState(region, difficulty * 3 + i);
        }
        starBoxAnimation.SetActive(claimable);
    }

    public void OnLevelClicked(int index)
    {
        Singleton<GameState>.Instance.pveHandler.SetSelectLevel(difficulty, region, index);
        SceneSingleton<UIManage>.Instance.OpenCheckPointsReady(true);
    }

    public void OnEndlessClicked()
    {
        Singleton<GameState>.Instance.pveHandler.SetSelectLevel(difficulty, region, 0);
        SceneSingleton<UIManage>.Instance.OpenCheckPointsReady(true, true);
    }

    public void OnStarBoxClicked()
    {
        SceneSingleton<UIManage>.Instance.ShowLevelStarBox(region, difficulty);
    }

    /// <summary>
    /// The region's map chest index (0..2) of this difficulty: it opens once it is not open yet and
    /// (index + 1) * 3 of the region's levels are cleared.
    /// </summary>
    public void OnMapBoxClicked(int index)
    {
        CompleteBoxManager.CompleteBox box = Singleton<GameState>.Instance.MissionChests.GetCompleteBoxs(region, difficulty)[index];
        GameController.LastSucceedStage stage = Singleton<GameController>.Instance.lastSucceedStage;
        int levelsCleared = 0;
        for (int i = 0; i < GameDatas.levels.GetRegionLevelCount(region); i++)
        {
            levelsCleared += stage.difficulty * 10000 + stage.regionIndex * 100 + stage.subIndex >= StageId(region, i) ? 1 : 0;
        }
        rewardsView.Init(index, box.BoxId, !box.IsOpen && levelsCleared >= (index + 1) * 3);
    }

    public void OnRegionClicked(int step)
    {
        if (GameDatas.levels.GetRegionLevelCount(region + step) > 0)
        {
            region += step;
            RefreshLevels();
        }
    }

    public void OnDifficultyClicked(int newDifficulty)
    {
        difficulty = newDifficulty;
        RefreshLevels();
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideChooseLevel();
    }
}
