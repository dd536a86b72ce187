/*
 * Unlocks PvP on the main menu when TE_MainMenu arrives and the last cleared stage packs to 10106
 * or more. It points the finger at the PvP button, plays the unlock animation, points at the
 * button again and opens the ladder, then marks itself done, which makes TutorialSequenceRename
 * eligible. The coroutine is resumed by taps, by the animation coroutine finishing and by the
 * TE_PVPMode or TE_IntoCheckpointReady events.
 */
using SmartLocalization;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSequenceUnlockPvP : CustomSequence
{
    [FMODUnity.EventRef]
    public string unlockPVPAudio;

    [FMODUnity.EventRef]
    public string mainMenuPvpClickAudio;

    private UI_MainMenu mainMenu;

    public TutorialSequenceUnlockPvP() { }

    public override string RequiredEventToActivate
    {
        get
        {
            return "TE_MainMenu";
        }
    }

    public override string SequenceRequiredDone
    {
        get
        {
            return null;
        }
    }

    public override bool CanActivate(string eventName)
    {
        if (base.CanActivate(eventName))
        {
            // Here ShouldForceActive is a further condition, not an alternative: both checks must
            // pass.
            return ShouldForceActive();
        }
        return false;
    }

    public override bool ShouldForceActive()
    {
        // Uses the same packing as the first-level check. Difficulty 1, region 1, sub 6 gives
        // 10106 and passes; difficulty 1, region 1, sub 5 gives 10105 and does not.
        int lastlevel = Singleton<GameController>.Instance.lastSucceedStage.difficulty * 10000 + Singleton<GameController>.Instance.lastSucceedStage.regionIndex * 100 + Singleton<GameController>.Instance.lastSucceedStage.subIndex;
        if (lastlevel >= 10106)
        {
            return true;
        }
        return false;
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);

        this.StartCustomSequenceCoroutine(TutorialSequence());
    }

    public override void CustomEventOccurredWhileActive(string e)
    {
        base.CustomEventOccurredWhileActive(e);
        if (e == "TE_PVPMode"
            || e == "TE_IntoCheckpointReady")
        {
            AdvanceActiveCustomSequenceCoroutine();
        }
    }

    IEnumerator TutorialSequence()
    {
        StartCoroutine(WaitForUISequence());
        // mainMenu is cached for both finger prompts and for the animation coroutine.
        mainMenu = SceneSingleton<UIManage>.Instance.mainMenu.GetComponent<UI_MainMenu>();
        yield return null;

        // Show press PvP
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
        {
            AdvanceActiveCustomSequenceCoroutine();
        }, true, false, TutorialUI.TutorialPosition.UP);
        TutorialUI tutorialUI = SceneSingleton<UIManage>.Instance.tutorialUI;
        tutorialUI.SetFinger(mainMenu.pvpBtn.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(unlockPVPAudio);

        SceneSingleton<UIManage>.Instance.HideTutorial();

        // This step is also resumed by PlayPvPUnlockAnimationSequence once the animation ends.
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
        {
            AdvanceActiveCustomSequenceCoroutine();
        }, false, false, TutorialUI.TutorialPosition.UP);
        StartCoroutine(PlayPvPUnlockAnimationSequence());
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();

        // Show again press PvP
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
        {
            AdvanceActiveCustomSequenceCoroutine();
        }, true, false, TutorialUI.TutorialPosition.UP);
        tutorialUI = SceneSingleton<UIManage>.Instance.tutorialUI;
        tutorialUI.SetFinger(mainMenu.pvpBtn.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();
        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(mainMenuPvpClickAudio);
        SceneSingleton<UIManage>.Instance.OpenLadder(null);
        // After OpenLadder, the sequence waits for TE_PVPMode or TE_IntoCheckpointReady through
        // CustomEventOccurredWhileActive before marking itself done.
        yield return null;

        mngr.MarkCustomSequenceDone(this.Id, Deactive);
    }

    IEnumerator PlayPvPUnlockAnimationSequence()
    {
        mainMenu.PlayPvPUnlockAnimation();

        // Polls once per frame until the named animation stops on mainMenu.scene, then restores
        // the idle animation.
        while (UtilityFunctions.IsPlayingAnimation(mainMenu.scene, "un pvplock"))
        {
            yield return null;
        }

        mainMenu.PlayIdleAnimation();

        AdvanceActiveCustomSequenceCoroutine();
    }
}
