/*
 * Guides the player through the first PvP battle. If the main menu is showing, it starts at the
 * PvP button; it then shows two text panels, picks the lowest-ranked rival, presses Fight and
 * points at Begin on the checkpoint-ready view, which starts the game once the sequence is marked
 * done. TutorialSequence is a stepped coroutine whose yields are resumed by
 * AdvanceActiveCustomSequenceCoroutine, passed as the overlay callback or called from
 * CustomEventOccurredWhileActive. NeedOccurredEventWhileActive is raised only around the steps
 * whose screen change arrives as a custom event, so events at other times are ignored. It follows
 * TutorialSequenceSetDefense.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class TutorialSequenceFirstPvPBattle : CustomSequence
{
    [EventRef]
    public string mainMenuPvpClickAudio;
    [EventRef]
    public string chooseOpponentAudio;
    [EventRef]
    public string fightClickAudio;
    [EventRef]
    public string playClickAudio;

    private UI_MainMenu mainMenu;
    private UI_Ladder ladder;
    private UI_DetailInfo detail;

    /// <summary>
    /// Gate for CustomEventOccurredWhileActive. It is set true around a screen transition and
    /// cleared after the yield that follows.
    /// </summary>
    protected bool NeedOccurredEventWhileActive = false;

    public override string RequiredEventToActivate
    {
        get { return null; }
    }

    public override string SequenceRequiredDone
    {
        get { return typeof(TutorialSequenceSetDefense).ToString(); }
    }

    public override bool CanActivate(string eventName)
    {
        return base.CanActivate(eventName);
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);
        StartCustomSequenceCoroutine(TutorialSequence());
    }

    public override void CustomEventOccurredWhileActive(string e)
    {
        if (NeedOccurredEventWhileActive)
        {
            // Both names are accepted in both windows where the flag is up: after the PvP button
            // click and after the Fight click.
            if (e == "TE_PVPMode" || e == "TE_IntoCheckpointReady")
            {
                AdvanceActiveCustomSequenceCoroutine();
            }
        }
    }

    IEnumerator TutorialSequence()
    {
        // Cached here but used only in the main-menu branch and in PlayPvPUnlockAnimationSequence.
        mainMenu = SceneSingleton<UIManage>.Instance.mainMenuScript;

        // When the main menu is null or inactive, the PvP button step is skipped and the sequence
        // begins at the first ladder text panel.
        if (SceneSingleton<UIManage>.Instance.mainMenuScript != null && SceneSingleton<UIManage>.Instance.mainMenu.activeSelf)
        {
            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
            TutorialUI tutorialUI = SceneSingleton<UIManage>.Instance.tutorialUI;
            Button PvPButton = mainMenu.pvpBtn;
            tutorialUI.SetFinger(PvPButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce(mainMenuPvpClickAudio);
            mainMenu.PvpBtnOnClick();
            // Raised after the click, so the yield below is resumed by the TE_PVPMode or
            // TE_IntoCheckpointReady event through CustomEventOccurredWhileActive.
            NeedOccurredEventWhileActive = true;
            yield return null;
            NeedOccurredEventWhileActive = false;
        }

        string tutorialText = Translatable.GetTranslation("Tutorial.FirstPvPBattle3");
        SceneSingleton<UIManage>.Instance.ShowTutorial(tutorialText, AdvanceActiveCustomSequenceCoroutine, true, true, TutorialUI.TutorialPosition.UP);
        yield return null;
        SceneSingleton<UIManage>.Instance.HideTutorial();

        tutorialText = Translatable.GetTranslation("Tutorial.FirstPvPBattle4");
        SceneSingleton<UIManage>.Instance.ShowTutorial(tutorialText, AdvanceActiveCustomSequenceCoroutine, true, true, TutorialUI.TutorialPosition.UP);
        yield return null;
        SceneSingleton<UIManage>.Instance.HideTutorial();

        ladder = SceneSingleton<UIManage>.Instance.ladderScript;
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
        TutorialUI tutorialUI2 = SceneSingleton<UIManage>.Instance.tutorialUI;
        // The finger targets the last rival in the ranking. The same entity is clicked in the next
        // step, so it must stay valid across the yield.
        UI_Ranking_Entity lastRankButton = ladder.GetLastRankRival();
        tutorialUI2.SetFinger(lastRankButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();
        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(chooseOpponentAudio);
        lastRankButton.OnEntityClicked();
        // This empty overlay has a null callback, so it cannot advance the sequence itself.
        // WaitForPopupAnimation is what is started to resume the coroutine while the rival popup
        // appears.
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, null, false, false, TutorialUI.TutorialPosition.UP);
        StartCoroutine(WaitForPopupAnimation());
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
        TutorialUI tutorialUI3 = SceneSingleton<UIManage>.Instance.tutorialUI;
        GameObject fightButton = GameObject.FindGameObjectWithTag("PvPFightButton");
        tutorialUI3.SetFinger(fightButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        detail = SceneSingleton<UIManage>.Instance.detailScript;
        SceneSingleton<UIManage>.Instance.HideTutorial();
        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(fightClickAudio);
        // Raised before OnFightClicked rather than after it, so an event raised during the click
        // itself still counts.
        NeedOccurredEventWhileActive = true;
        detail.OnFightClicked();
        StartCoroutine(WaitForUISequence());
        yield return null;

        NeedOccurredEventWhileActive = false;
        // Kept in a local so the done callback below can start the game on this view.
        UI_CheckpointsReady checkpointReady = SceneSingleton<UIManage>.Instance.checkPointScript;
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
        TutorialUI tutorialUI4 = SceneSingleton<UIManage>.Instance.tutorialUI;
        GameObject beginButton = GameObject.FindGameObjectWithTag("checkPoint_Begin");
        tutorialUI4.SetFinger(beginButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();
        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(playClickAudio);
        // BeginGame and Deactive run in the callback handed to MarkCustomSequenceDone rather than
        // right away, so the game starts only when the manager invokes that callback.
        mngr.MarkCustomSequenceDone(Id, delegate
        {
            checkpointReady.BeginGame();
            Deactive();
        });
    }

    /// <summary>
    /// Plays the PvP unlock animation and polls once per frame until "un pvplock" stops playing on
    /// the menu scene. It then returns the menu to idle and resumes the main coroutine.
    /// </summary>
    IEnumerator PlayPvPUnlockAnimationSequence()
    {
        mainMenu.PlayPvPUnlockAnimation();
        while (UtilityFunctions.IsPlayingAnimation(mainMenu.scene, "un pvplock"))
            yield return null;
        mainMenu.PlayIdleAnimation();
        AdvanceActiveCustomSequenceCoroutine();
    }

    /// <summary>
    /// Resumes the main coroutine after the given delay; for example, 1.5f waits one and a half
    /// seconds of scaled time.
    /// </summary>
    IEnumerator WaitForSecondsSequence(float time)
    {
        yield return new WaitForSeconds(time);
        AdvanceActiveCustomSequenceCoroutine();
    }
}
