/*
 * Walks the player through the task panel when TE_MainMenu arrives and the last cleared stage
 * encodes to exactly 10102. It points at the menu's mission button, opens the task view, claims
 * main tasks 1-1 and 1-2 when each is listed, and finally points at 1-3. When 1-3 is listed, its
 * button is pressed inside the done callback; otherwise the sequence just finishes.
 * TutorialSequence is a stepped coroutine resumed by AdvanceActiveCustomSequenceCoroutine from the
 * overlay, TaskOpendeListener, ClaimSuccessListener and the WaitForUISequence calls paired with
 * yields. The task field is set once the panel opens and is used by every later step. It follows
 * TutorialSequenceStartSecondLevel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class TutorialSequenceMissionPanel : CustomSequence
{
    [EventRef]
    public string mainmenuTaskClickAudio;

    private TaskUI task;
    private UI_CheckpointsReady checkPointReady;

    public override string SequenceRequiredDone
    {
        get { return typeof(TutorialSequenceStartSecondLevel).ToString(); }
    }

    public override string RequiredEventToActivate
    {
        get { return "TE_MainMenu"; }
    }

    public override bool CanActivate(string eventName)
    {
        if (base.CanActivate(eventName))
            return ShouldForceActive();
        else
            return false;
    }

    public override bool ShouldForceActive()
    {
        GameController.LastSucceedStage stage = Singleton<GameController>.Instance.lastSucceedStage;
        int stageId = stage.difficulty * 10000 + stage.regionIndex * 100 + stage.subIndex;

        // For example, difficulty 1, region 1, sub 2 gives 10000 + 100 + 2 = 10102. Any stage that
        // sums to another value is rejected.
        return (stageId == 10102);
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);
        StartCustomSequenceCoroutine(TutorialSequence());
    }

    IEnumerator TutorialSequence()
    {
        // The overlay callback is OpenMissionPanel, which hides the overlay before advancing,
        // instead of AdvanceActiveCustomSequenceCoroutine directly.
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, OpenMissionPanel, true, false, TutorialUI.TutorialPosition.UP);
        GameObject missionButton = GameObject.FindWithTag("MainMenuMissionButton");
        TutorialUI tutorialUI = SceneSingleton<UIManage>.Instance.tutorialUI;
        tutorialUI.SetFinger(missionButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(mainmenuTaskClickAudio);
        // TaskOpendeListener is hooked here, and the yield waits for that notification. The
        // handler is removed afterwards, so later openings do not advance this sequence.
        SceneSingleton<UIManage>.Instance.OpenTaskInfo();
        SceneSingleton<UIManage>.Instance.TaskOpendeListener -= AdvanceActiveCustomSequenceCoroutine;
        SceneSingleton<UIManage>.Instance.TaskOpendeListener += AdvanceActiveCustomSequenceCoroutine;
        yield return null;

        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("tutorial_quest_open", true);
        SceneSingleton<UIManage>.Instance.TaskOpendeListener -= AdvanceActiveCustomSequenceCoroutine;
        task = SceneSingleton<UIManage>.Instance.TaskUIScript;

        StartCoroutine(WaitForUISequence());
        yield return null;

        // If the task is not in the list (null), its whole claim step is skipped without waiting.
        TaskEntity firstTaskEntity = task.GetMainTaskByTaskId("1-1");
        if (firstTaskEntity != null)
        {
            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
            tutorialUI = SceneSingleton<UIManage>.Instance.tutorialUI;
            Button button = firstTaskEntity.claimButton;

            tutorialUI.SetFinger(button.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            // The mask covers the whole task entry while the finger points at its claim button.
            tutorialUI.ShowMask(firstTaskEntity.GetComponent<RectTransform>());
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            task.ClaimSuccessListener -= AdvanceActiveCustomSequenceCoroutine;
            // Subscribed before the click so that a claim success reported from OnButtonClicked
            // resumes the step; it is removed after the yield.
            task.ClaimSuccessListener += AdvanceActiveCustomSequenceCoroutine;
            // The entity is looked up again by id rather than through the cached one. The
            // analytics claim event below is logged straight after the click, before the yield
            // that waits for success.
            task.GetTaskEntity(firstTaskEntity.TaskId).OnButtonClicked();

            SceneSingleton<WeldarixAnalytics>.Instance.TaskEvent("Claim", "MainTask", firstTaskEntity.TaskId, true);
            yield return null;
            task.ClaimSuccessListener -= AdvanceActiveCustomSequenceCoroutine;
        }

        // Waits for the UI before looking up 1-2; this runs whether or not 1-1 was claimed.
        StartCoroutine(WaitForUISequence());
        yield return null;
        TaskEntity secondeTaskEntity = task.GetMainTaskByTaskId("1-2");
        if (secondeTaskEntity != null)
        {
            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
            tutorialUI = SceneSingleton<UIManage>.Instance.tutorialUI;
            Button button = secondeTaskEntity.claimButton;

            tutorialUI.SetFinger(button.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            tutorialUI.ShowMask(secondeTaskEntity.GetComponent<RectTransform>());
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            task.ClaimSuccessListener -= AdvanceActiveCustomSequenceCoroutine;
            task.ClaimSuccessListener += AdvanceActiveCustomSequenceCoroutine;
            task.GetTaskEntity(secondeTaskEntity.TaskId).OnButtonClicked();

            SceneSingleton<WeldarixAnalytics>.Instance.TaskEvent("Claim", "MainTask", secondeTaskEntity.TaskId, true);
            yield return null;
            task.ClaimSuccessListener -= AdvanceActiveCustomSequenceCoroutine;
        }

        // As for 1-2, waits for the UI before looking up 1-3, since the list may rebuild after the
        // second claim.
        StartCoroutine(WaitForUISequence());
        yield return null;
        TaskEntity thirdTaskEntity = task.GetMainTaskByTaskId("1-3");
        if (thirdTaskEntity != null)
        {
            // Task 1-3 gets an extra text panel and then the pointer step; its button is pressed
            // only in the done callback.
            string tutorialText = Translatable.GetTranslation("Tutorial.MissionPanel4");
            SceneSingleton<UIManage>.Instance.ShowTutorial(tutorialText, AdvanceActiveCustomSequenceCoroutine, true, true, TutorialUI.TutorialPosition.UP);
            yield return null;
            SceneSingleton<UIManage>.Instance.HideTutorial();
            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
            tutorialUI = SceneSingleton<UIManage>.Instance.tutorialUI;
            Button button = thirdTaskEntity.claimButton;
            tutorialUI.SetFinger(button.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            tutorialUI.ShowMask(thirdTaskEntity.GetComponent<RectTransform>());
            yield return null;

            // In this callback the order is Deactive, the Finish analytics event, hiding the
            // overlay, then pressing the 1-3 button.
            mngr.MarkCustomSequenceDone(Id, delegate ()
            {
                Deactive();
                SceneSingleton<WeldarixAnalytics>.Instance.TaskEvent("Finish", "MainTask", thirdTaskEntity.TaskId, true);
                SceneSingleton<UIManage>.Instance.HideTutorial();
                thirdTaskEntity.OnButtonClicked();
            });
        }
        else
        {
            mngr.MarkCustomSequenceDone(Id, delegate ()
            {
                Deactive();
            });
        }
    }

    /// <summary>
    /// Overlay callback for the first step: it hides the overlay, then resumes the coroutine so the
    /// next step opens the task info.
    /// </summary>
    void OpenMissionPanel()
    {
        SceneSingleton<UIManage>.Instance.HideTutorial();
        AdvanceActiveCustomSequenceCoroutine();
    }
}
