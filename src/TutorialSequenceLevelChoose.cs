/*
 * Leads the player to the third level at (0, 0, 2). It opens level selection there, waits for the
 * level buttons to finish moving up and points at the third button. It then selects that level,
 * opens the PvE checkpoint-ready view and points at Begin; the game starts in the callback given
 * to MarkCustomSequenceDone. TutorialSequence is a stepped coroutine resumed by
 * AdvanceActiveCustomSequenceCoroutine through overlay callbacks, the move-up listener,
 * WaitForUISequence and, for TE_ChooseLevel, CustomEventOccurredWhileActive. It follows
 * TutorialSequenceMissionPanel.
 */
using System.Collections;
using UnityEngine;

public class TutorialSequenceLevelChoose : CustomSequence
{
    private UI_ChooseLevel chooseLevel;
    private UI_CheckpointsReady checkpointReady;
    private UI_CheckpointsReady_SetItem_SetBuyWindow consumableShop;

    public override string SequenceRequiredDone
    {
        get { return typeof(TutorialSequenceMissionPanel).ToString(); }
    }

    public override string RequiredEventToActivate
    {
        get { return null; }
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);
        StartCustomSequenceCoroutine(TutorialSequence());
    }

    private IEnumerator TutorialSequence()
    {
        // The yield after opening can be resumed by TE_ChooseLevel through
        // CustomEventOccurredWhileActive.
        SceneSingleton<UIManage>.Instance.OpenChooseLevel(0, 0, 2, null);
        yield return null;

        chooseLevel = SceneSingleton<UIManage>.Instance.chooseLevelScript;
        // Subscribed once the screen is up and removed after the yield, so only this one move-up
        // completion advances the sequence.
        chooseLevel.LevelButtonViewMoveUpCompleteListener -= AdvanceActiveCustomSequenceCoroutine;
        chooseLevel.LevelButtonViewMoveUpCompleteListener += AdvanceActiveCustomSequenceCoroutine;
        yield return null;
        chooseLevel.LevelButtonViewMoveUpCompleteListener -= AdvanceActiveCustomSequenceCoroutine;

        string tutorialText = Translatable.GetTranslation("Tutorial.LevelChoose1");
        SceneSingleton<UIManage>.Instance.ShowTutorial(tutorialText, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
        TutorialUI tutorialUI = SceneSingleton<UIManage>.Instance.tutorialUI;
        // Index 2 is the third level button, matching level index 2 passed to SetSelectLevel next.
        UnityEngine.Transform missionButton = chooseLevel.sixLevelBtnGameObject[2];
        tutorialUI.SetFinger(missionButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("tutorial_choose_third_level", true);
        // Selects the same (0, 0, 2) opened above before the checkpoint-ready view is opened.
        Singleton<GameState>.Instance.pveHandler.SetSelectLevel(0, 0, 2);
        SceneSingleton<UIManage>.Instance.OpenCheckPointsReady(isPve: true);
        SceneSingleton<UIManage>.Instance.HideTutorial();

        StartCoroutine(WaitForUISequence());
        yield return null;
        // Fetched after the wait so it refers to the view opened above; the done callback uses it
        // to start the game.
        checkpointReady = SceneSingleton<UIManage>.Instance.checkPointScript;

        tutorialText = Translatable.GetTranslation("Tutorial.LevelChoose4");
        SceneSingleton<UIManage>.Instance.ShowTutorial(tutorialText, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
        tutorialUI = SceneSingleton<UIManage>.Instance.tutorialUI;
        UnityEngine.GameObject beginButton = UnityEngine.GameObject.FindGameObjectWithTag("checkPoint_Begin");
        tutorialUI.SetFinger(beginButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        mngr.MarkCustomSequenceDone(Id, delegate ()
        {
            checkpointReady.BeginGame();
            SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("tutorial_start_third_level", true);
            SceneSingleton<UIManage>.Instance.HideTutorial();
            Deactive();
        });
    }

    /// <summary>
    /// Calls the base handler first, then advances on TE_ChooseLevel whenever the sequence is
    /// active, not only during the first wait.
    /// </summary>
    public override void CustomEventOccurredWhileActive(string e)
    {
        base.CustomEventOccurredWhileActive(e);
        if (e == "TE_ChooseLevel")
            AdvanceActiveCustomSequenceCoroutine();
    }
}
