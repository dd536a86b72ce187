/*
 * Points the player at the checkpoint screen's play button, opening that screen first if it is not
 * active. On tap it records the analytics event, sets the active mission and starts it through the
 * PvE handler. A successful start marks the sequence done, switches to Mission mode with the
 * normal world, copies the mission's difficulty, region and sub index into GameInitializer and
 * loads the running scene.
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;

/// <summary>
/// Starts story level index 1 of region 0 at the default difficulty; runs after
/// TutorialSequenceEquipFirstCard.
/// </summary>
public class TutorialSequenceStartSecondLevel : CustomSequence
{
    [FMODUnity.EventRef]
    public string playClickAudio;

    /// <summary>
    /// Only levelIndex is initialised; regionIndex and difficulty keep their zero defaults.
    /// </summary>
    private int regionIndex;
    private int levelIndex = 1;
    private LevelDifficulty difficulty;
    UI_CheckpointsReady checkpointReady = null;

    public TutorialSequenceStartSecondLevel() { }

    public override string SequenceRequiredDone
    {
        get
        {
            return typeof(TutorialSequenceEquipFirstCard).ToString();
        }
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);

        this.StartCustomSequenceCoroutine(TutorialSequence());
    }

    IEnumerator TutorialSequence()
    {
        if (SceneSingleton<UIManage>.Instance.checkPointScript == null || !SceneSingleton<UIManage>.Instance.checkPointScript.gameObject.activeSelf)
        {
            // WaitForUISequence and a yield follow the open, so the view is up before the play
            // button is looked up by tag, which finds only active objects.
            SceneSingleton<UIManage>.Instance.OpenCheckPointsReady(true, false, null);
            StartCoroutine(WaitForUISequence());
            yield return null;
        }
        checkpointReady = SceneSingleton<UIManage>.Instance.checkPointScript;

        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
        {
            StartRunningImmediately();

        }, true, false, TutorialUI.TutorialPosition.UP);
        TutorialUI tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
        GameObject playButton = GameObject.FindGameObjectWithTag("checkPoint_Begin");
        tutorial.SetFinger(playButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);

        yield return null;
    }

    protected void StartRunningImmediately()
    {
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("tutorial_start_second_level", true);

        SceneSingleton<UIManage>.Instance.HideTutorial();

        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(playClickAudio);

        // The mission and the PvE selection take the same three values: in region, level,
        // difficulty order for the mission, and in difficulty, region, level order for
        // SetSelectLevel.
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

                // Deactive runs inside the completion callback, after GoToRunningScene has been
                // requested.
                Deactive();
            });
        }
    }
}
