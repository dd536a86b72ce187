/*
 * Prompts the player to start story level index 2 when the checkpoint screen opens with exactly
 * that level selected. It has no prerequisite sequence and activates on TE_IntoCheckpointReady.
 * The finger is placed on the play button after a WaitForUISequence pause, and the tap starts the
 * mission and PvE run, loading the running scene on success.
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;

public class TutorialSequenceStartThirdLevel : CustomSequence
{
    [FMODUnity.EventRef]
    public string playClickAudio;

    /// <summary>
    /// regionIndex and difficulty stay at their zero defaults, so the level started is region 0,
    /// index 2.
    /// </summary>
    private int regionIndex;
    private int levelIndex = 2;
    private LevelDifficulty difficulty;
    UI_CheckpointsReady checkpointReady = null;

    public TutorialSequenceStartThirdLevel() { }

    public override string SequenceRequiredDone
    {
        get
        {
            return null;
        }
    }

    public override string RequiredEventToActivate
    {
        get
        {
            return "TE_IntoCheckpointReady";
        }
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);

        this.StartCustomSequenceCoroutine(TutorialSequence());
    }

    public override bool CanActivate(string eventName)
    {
        if (base.CanActivate(eventName))
        {
            int[] selectLevel = Singleton<GameState>.Instance.pveHandler.SelectLevel;
			// Packs the selected level as [0]*10000 + [1]*100 + [2]. With entries from 0 to 99,
			// only {0, 0, 2} gives 2: {0, 0, 1} gives 1 and {1, 0, 2} gives 10002, so neither
			// activates.
			if (selectLevel[0] * 10000 + selectLevel[1] * 100 + selectLevel[2] == 2)
            {
                return true;
            }
        }
        return false;
    }

    IEnumerator TutorialSequence()
    {
        // The overlay is shown before the wait, but the finger is set only after it, once the play
        // button can be found by tag.
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
        {
            StartRunningImmediately();

        }, true, false, TutorialUI.TutorialPosition.UP);
        TutorialUI tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
        StartCoroutine(WaitForUISequence());
        yield return null;

        checkpointReady = SceneSingleton<UIManage>.Instance.checkPointScript;
        GameObject playButton = GameObject.FindGameObjectWithTag("checkPoint_Begin");
        tutorial.SetFinger(playButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);

        yield return null;
    }

    protected void StartRunningImmediately()
    {
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("tutorial_start_third_level", true);
        SceneSingleton<UIManage>.Instance.HideTutorial();

        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(playClickAudio);

        Singleton<GameState>.Instance.MissionStatus.InstantiateActiveMission(regionIndex, levelIndex, difficulty);
        Singleton<GameState>.Instance.pveHandler.SetSelectLevel((int)difficulty, regionIndex, levelIndex);
        Singleton<GameState>.Instance.pveHandler.Start(BeginGameCallback, true);
    }

    public void BeginGameCallback(bool callback)
    {
        if (callback)
        {
            mngr.MarkCustomSequenceDone(this.Id, () =>
            {
                GameController.CurrentGameMode = GameController.GameMode.Mission;
                GameInitializer.currentWorldType = WorldType.Normal;
                MissionManager missionStatus = Singleton<GameState>.Instance.MissionStatus;
                Mission mission = missionStatus.CurrentActiveMission;
                GameInitializer.currentDiffIndex = mission.Difficulty;
                GameInitializer.currentRegionIndex = mission.RegionIndex;
                GameInitializer.currentSubLvIndex = mission.SubIndex;

                Singleton<GameController>.Instance.GoToRunningScene(true);

                Deactive();
            });
        }
    }
}
