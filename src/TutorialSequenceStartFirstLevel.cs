/*
 * Makes the player start the first story level from the checkpoint screen. It opens that screen if
 * needed, points the finger at the play button and, on tap, starts the level through the PvE
 * handler. Activation follows TutorialSequenceEquipFirstCard, or is forced while the last cleared
 * stage is still at difficulty 0. When the handler reports success, the sequence is marked done
 * and the mission coordinates are copied into GameInitializer before the running scene loads.
 */
using UnityEngine;
using Facebook.MiniJSON;
using System.Collections;

public class TutorialSequenceStartFirstLevel : CustomSequence
{
    [FMODUnity.EventRef]
    public string playClickAudio;

    /// <summary>
    /// Never assigned here, so regionIndex, levelIndex and difficulty keep their zero defaults and
    /// select region 0, level 0 at the zero value of LevelDifficulty.
    /// </summary>
    private int regionIndex;
    private int levelIndex;
    private LevelDifficulty difficulty;
    UI_CheckpointsReady checkpointReady = null;

    public TutorialSequenceStartFirstLevel() { }

    public override string SequenceRequiredDone
    {
        get
        {
            return typeof(TutorialSequenceEquipFirstCard).ToString();
        }
    }

    public override string RequiredEventToActivate
    {
        get
        {
            return null;
        }
    }

    public override bool CanActivate(string eventName)
    {
        // Either the normal prerequisite check or the stage check below is enough to activate.
        return base.CanActivate(eventName) || ShouldForceActive();
    }

    public override bool ShouldForceActive()
    {
        // Packs the last cleared stage as difficulty*10000 + region*100 + sub, which stays
        // unambiguous while region and sub are below 100. For example, difficulty 0, region 2, sub
        // 5 gives 205, which is under 10000, so activation is forced; any difficulty of 1 or more
        // gives at least 10000 and is not forced.
        int lastlevel = Singleton<GameController>.Instance.lastSucceedStage.difficulty*10000 +
            Singleton<GameController>.Instance.lastSucceedStage.regionIndex * 100 + 
            Singleton<GameController>.Instance.lastSucceedStage.subIndex;
        if (lastlevel < 10000)
        {
            return true;
        }
        return false;
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);

        this.StartCustomSequenceCoroutine(ShowOnUI());
    }

    IEnumerator ShowOnUI()
    {
        if (SceneSingleton<UIManage>.Instance.checkPointScript == null || !SceneSingleton<UIManage>.Instance.checkPointScript.gameObject.activeSelf)
        {
            SceneSingleton<UIManage>.Instance.OpenCheckPointsReady(true, false, null);
            StartCoroutine(WaitForUISequence());
            yield return null;
        }

        checkpointReady = SceneSingleton<UIManage>.Instance.checkPointScript;

        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
        {
            // The tap starts the level directly instead of calling
            // AdvanceActiveCustomSequenceCoroutine.
            StartRunningImmediately();

        }, true, false, TutorialUI.TutorialPosition.UP);
        TutorialUI tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
        GameObject playButton = GameObject.FindGameObjectWithTag("checkPoint_Begin");
        tutorial.SetFinger(playButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);

        yield return null;
    }

    protected void StartRunningImmediately()
    {
        SceneSingleton<UIManage>.Instance.HideTutorial();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("tutorial_start_first_level", true);

        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(playClickAudio);

        Singleton<GameState>.Instance.MissionStatus.InstantiateActiveMission(regionIndex, levelIndex, difficulty);
        Singleton<GameState>.Instance.pveHandler.SetSelectLevel((int)difficulty, regionIndex, levelIndex);
        Singleton<GameState>.Instance.pveHandler.Start(BeginGameCallback, true);
    }

    public void BeginGameCallback(bool callback)
    {
        // A false result does nothing, so the sequence is not marked done.
        if(callback)
        {
            mngr.MarkCustomSequenceDone(this.Id, () =>
            {
                Deactive();
                GameController.CurrentGameMode = GameController.GameMode.Mission;
                GameInitializer.currentWorldType = WorldType.Normal;
                MissionManager missionStatus = Singleton<GameState>.Instance.MissionStatus;
                Mission mission = missionStatus.CurrentActiveMission;
                GameInitializer.currentDiffIndex = mission.Difficulty;
                GameInitializer.currentRegionIndex = mission.RegionIndex;
                GameInitializer.currentSubLvIndex = mission.SubIndex;

                Singleton<GameController>.Instance.GoToRunningScene(true);
            });
        }
        
    }

}
