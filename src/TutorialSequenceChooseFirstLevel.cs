using System.Collections;
using UnityEngine;

/// <summary>
/// After the first cards, opens the level map and has the player pick the first level; its
/// checkpoint screen then opens for the card equip step that follows.
/// </summary>
public class TutorialSequenceChooseFirstLevel : CustomSequence
{
    private UI_ChooseLevel chooseLevel;

    public override string SequenceRequiredDone
    {
        get { return typeof(TutorialSequenceGetFirstCard).ToString(); }
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);
        StartCustomSequenceCoroutine(TutorialSequence());
    }

    private IEnumerator TutorialSequence()
    {
        SceneSingleton<UIManage>.Instance.OpenChooseLevel(0, 0, 0, null);
        // Advanced by the "TE_ChooseLevel" event once the map is shown.
        yield return null;

        chooseLevel = SceneSingleton<UIManage>.Instance.chooseLevelScript;
        chooseLevel.LevelButtonViewMoveUpCompleteListener -= AdvanceActiveCustomSequenceCoroutine;
        chooseLevel.LevelButtonViewMoveUpCompleteListener += AdvanceActiveCustomSequenceCoroutine;
        yield return null;
        chooseLevel.LevelButtonViewMoveUpCompleteListener -= AdvanceActiveCustomSequenceCoroutine;

        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
        Transform firstLevelButton = chooseLevel.sixLevelBtnGameObject[0];
        SceneSingleton<UIManage>.Instance.tutorialUI.SetFinger(firstLevelButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();
        mngr.MarkCustomSequenceDone(Id, delegate ()
        {
            // Deactivated first, so the checkpoint screen's event can start the next step.
            Deactive();
            chooseLevel.OnLevelClicked(0);
        });
    }

    public override void CustomEventOccurredWhileActive(string e)
    {
        if (e == "TE_ChooseLevel")
        {
            AdvanceActiveCustomSequenceCoroutine();
        }
    }
}
