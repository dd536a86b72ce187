/*
 * Walks a new PvP player through picking a name once TutorialSequenceUnlockPvP is done. If the
 * main menu is open, it taps the PvP button for the player. It then shows a translated hint, opens
 * the rename view and waits for a successful rename, after which it updates the ladder name and
 * marks itself done. Players who have already renamed skip it: CanActivate marks the sequence done
 * without activating it, which still satisfies TutorialSequenceSetDefense, whose prerequisite is
 * this sequence.
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;
using SmartLocalization;

public class TutorialSequenceRename : CustomSequence
{
    /// <summary>
    /// Set only around the wait that follows PvpBtnOnClick, so TE_PVPMode resumes the sequence at
    /// that step and is ignored at every other step.
    /// </summary>
    protected bool NeedOccurredEventWhileActive = false;

    public TutorialSequenceRename() { }

    public override string RequiredEventToActivate
    {
        get
        {
            return null;
        }
    }

    public override string SequenceRequiredDone
    {
        get
        {
            return typeof(TutorialSequenceUnlockPvP).ToString();
        }
    }

    public override bool CanActivate(string eventName)
    {
        if (base.CanActivate(eventName))
        {
            if (Singleton<GameController>.Instance.RenameCount == 0)
            {
                // Never rename, means first time unlock PvP
                return true;
            }
            else
            {
                // The empty prompt is hidden again in MarkCustomSequenceDone's completion
                // callback. Returning false keeps Activate from running, while the sequence is
                // still recorded as done.
                SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () => { }, false, false, TutorialUI.TutorialPosition.UP);

                // Already have name, just skip
                mngr.MarkCustomSequenceDone(this.Id, () =>
                {
                    SceneSingleton<UIManage>.Instance.HideTutorial();
                });

                return false;
            }
        }

        return false;
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);

        this.StartCustomSequenceCoroutine(TutorialSquence());
    }

    protected IEnumerator TutorialSquence()
    {
        string tutorialText = string.Empty;
        TutorialUI tutorial = null;

        if (SceneSingleton<UIManage>.Instance.mainMenuScript != null
            && SceneSingleton<UIManage>.Instance.mainMenu.activeSelf)
        {
            UI_MainMenu mainMenu = SceneSingleton<UIManage>.Instance.mainMenuScript;

            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
            {
                AdvanceActiveCustomSequenceCoroutine();
            }, true, false, TutorialUI.TutorialPosition.UP);
            tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
            tutorial.SetFinger(mainMenu.pvpBtn.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            mainMenu.PvpBtnOnClick();

            NeedOccurredEventWhileActive = true;
            yield return null;
            NeedOccurredEventWhileActive = false;
        }

        tutorialText = Translatable.GetTranslation("Tutorial.FirstPvPBattle1", false);
        SceneSingleton<UIManage>.Instance.ShowTutorial(tutorialText, () =>
        {
            AdvanceActiveCustomSequenceCoroutine();
        }, true, true, TutorialUI.TutorialPosition.UP);
        yield return null;
        SceneSingleton<UIManage>.Instance.HideTutorial();

        SceneSingleton<UIManage>.Instance.OpenRenameView();
        RenameView renameView = SceneSingleton<UIManage>.Instance.renameViewScript;
        renameView.SetView(true);

        // Removing before adding leaves exactly one subscription even if one was left over.
        // Removing it again after the yield stops later renames from advancing a finished
        // sequence.
        renameView.RenameSuccessListener -= AdvanceActiveCustomSequenceCoroutine;
        renameView.RenameSuccessListener += AdvanceActiveCustomSequenceCoroutine;
        yield return null;
        renameView.RenameSuccessListener -= AdvanceActiveCustomSequenceCoroutine;

        // This line is reached only after RenameSuccessListener has fired, so UserName already
        // holds the new name.
        SceneSingleton<UIManage>.Instance.ladderScript.SetPlayerName(Singleton<GameController>.Instance.UserName);

        mngr.MarkCustomSequenceDone(this.Id, Deactive);
    }

    public override void CustomEventOccurredWhileActive(string e)
    {
        if (NeedOccurredEventWhileActive && e == "TE_PVPMode")
        {
            AdvanceActiveCustomSequenceCoroutine();
        }
    }
}
