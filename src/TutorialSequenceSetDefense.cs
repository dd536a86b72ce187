/*
 * Guides the player through setting a PvP defense once TutorialSequenceRename is done. It taps the
 * main-menu PvP button if the menu is showing, greets the player by name, opens the boss card view
 * and equips the first card of bag pages 0, 1 and 2 before pressing OK. Each step points the
 * finger at a control and pauses until a tap, an equip-success event or WaitForUISequence resumes
 * it; the step then performs the click in code and plays the matching sound. Pages whose first
 * card is already equipped are skipped, and the sequence closes the view and marks itself done.
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;
using System;
using SmartLocalization;
using UnityEngine.UI;

public class TutorialSequenceSetDefense : CustomSequence
{
    /// <summary>
    /// FMOD event paths, each played once when the tutorial performs the click it is named after.
    /// </summary>
    [FMODUnity.EventRef]
    public string mainMenuPvpClickAudio;

    [FMODUnity.EventRef]
    public string ladderSetDefenseClickAudio;

    [FMODUnity.EventRef]
    public string cardPageClickAudio;

    [FMODUnity.EventRef]
    public string cardClickAudio;

    [FMODUnity.EventRef]
    public string setDefenseOkAudio;
    
    /// <summary>
    /// Raised only across the wait that follows PvpBtnOnClick.
    /// </summary>
    protected bool NeedOccurredEventWhileActive = false;

    public TutorialSequenceSetDefense() { }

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
            // Chains this sequence after TutorialSequenceRename, which in turn follows
            // TutorialSequenceUnlockPvP.
            return typeof(TutorialSequenceRename).ToString();
        }
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);

        this.StartCustomSequenceCoroutine(TutorialSequence());
    }

    IEnumerator TutorialSequence()
    {
        string tutorialText = string.Empty;
        TutorialUI tutorial = null;

        // Press PvP button on main menu
        if (SceneSingleton<UIManage>.Instance.mainMenuScript != null 
            && SceneSingleton<UIManage>.Instance.mainMenu.activeSelf)
        {
            UI_MainMenu mainMenu = SceneSingleton<UIManage>.Instance.mainMenuScript;

            // The tap callback only resumes the coroutine. The button press itself is made in code
            // after the yield, once the overlay is hidden.
            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
            {
                AdvanceActiveCustomSequenceCoroutine();
            }, true, false, TutorialUI.TutorialPosition.UP);
            tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
            tutorial.SetFinger(mainMenu.pvpBtn.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce(mainMenuPvpClickAudio);
            mainMenu.PvpBtnOnClick();

            // The wait after PvpBtnOnClick is ended by the TE_PVPMode event, which
            // CustomEventOccurredWhileActive turns into an advance.
            NeedOccurredEventWhileActive = true;
            yield return null;
            NeedOccurredEventWhileActive = false;
        }

        // Show "Now you join ..., set defense"
        tutorialText = Translatable.GetTranslationWithParameter("Tutorial.FirstPvPBattle2", Singleton<GameController>.Instance.UserName, false);
        // The greeting is formatted with UserName, which TutorialSequenceRename has just set, and
        // it waits for the player's tap.
        SceneSingleton<UIManage>.Instance.ShowTutorial(tutorialText, () =>
        {
            AdvanceActiveCustomSequenceCoroutine();
        }, true, true, TutorialUI.TutorialPosition.UP);
        yield return null;

        // The greeting is hidden before the next overlay, so the finger prompt replaces it.
        SceneSingleton<UIManage>.Instance.HideTutorial();

        // Press "Set Defense" on ladder view
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
        {
            AdvanceActiveCustomSequenceCoroutine();
        }, true, false, TutorialUI.TutorialPosition.UP);
        tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
        // FindGameObjectWithTag returns only an active object, so the tagged Set Defense button
        // must be visible on the ladder by now; if none is found, nextButton is null.
        GameObject nextButton = GameObject.FindGameObjectWithTag("PvPSetDefenseButton");
        tutorial.SetFinger(nextButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;
        SceneSingleton<UIManage>.Instance.HideTutorial();

        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(ladderSetDefenseClickAudio);
        // After the simulated Set Defense click, the card view opens and WaitForUISequence, not a
        // tap, resumes the sequence.
        SceneSingleton<UIManage>.Instance.OpenBossEquipCardView();
        StartCoroutine(WaitForUISequence());
        yield return null;

        // Show and then equip the first card
        UI_CheckpointsReady checkpointReady = SceneSingleton<UIManage>.Instance.checkPointScript;
        // Each of the three blocks below uses the first card of one bag page, in the order 0, 1,
        // 2. A block runs only when that card is not yet boss-equipped, so a player who has all
        // three equipped goes straight to the OK step.
        CardUI firstCard = checkpointReady.GetFirstCardByPageNum(0);
        if (!firstCard.IsBossEquiped())
        {
            // Page 0 needs no page-button tap; the bag is switched to page 0 directly before the
            // finger points at the card.
            checkpointReady.RefreshBag(0);
            StartCoroutine(WaitForUISequence());
            yield return null;

            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
            {
                AdvanceActiveCustomSequenceCoroutine();
            }, true, false, TutorialUI.TutorialPosition.UP);
            tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
            tutorial.SetFinger(firstCard.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce(cardClickAudio);
            // The equip button is looked up by tag only after ShowCardMsg and a wait, because the
            // lookup sees only active objects.
            firstCard.ShowCardMsg();
            StartCoroutine(WaitForUISequence());
            yield return null;

            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
            {
                AdvanceActiveCustomSequenceCoroutine();
            }, true, false, TutorialUI.TutorialPosition.UP);
            tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
            GameObject equipButton = GameObject.FindGameObjectWithTag("CheckpointReadyEquipButton");
            tutorial.SetFinger(equipButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            // EquipCard is called in code after the tap, and the sequence then waits for
            // EquipCardSuccessListener instead of another tap.
            checkpointReady.EquipCard();

            // Remove-then-add keeps a single subscription, and removing it after the yield stops
            // later equips from advancing this sequence.
            checkpointReady.EquipCardSuccessListener -= AdvanceActiveCustomSequenceCoroutine;
            checkpointReady.EquipCardSuccessListener += AdvanceActiveCustomSequenceCoroutine;
            yield return null;
            checkpointReady.EquipCardSuccessListener -= AdvanceActiveCustomSequenceCoroutine;

            SceneSingleton<UIManage>.Instance.HideTutorial();
        }

        // Show and then equip the second card
        CardUI secondCard = checkpointReady.GetFirstCardByPageNum(1);
        // secondCard is read from page 1 before RefreshBag(1) switches the bag to that page.
        if (!secondCard.IsBossEquiped())
        {
            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
            {
                AdvanceActiveCustomSequenceCoroutine();
            }, true, false, TutorialUI.TutorialPosition.UP);
            tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
            // Pages 1 and 2 begin with a tap on the matching bagPageButtons entry; that click is
            // replayed in code as RefreshBag with the same index.
            GameObject itemSlotButton = checkpointReady.bagPageButtons[1];
            tutorial.SetFinger(itemSlotButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce(cardPageClickAudio);
            checkpointReady.RefreshBag(1);
            StartCoroutine(WaitForUISequence());
            yield return null;

            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
            {
                AdvanceActiveCustomSequenceCoroutine();
            }, true, false, TutorialUI.TutorialPosition.UP);
            tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
            tutorial.SetFinger(secondCard.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce(cardClickAudio);
            secondCard.ShowCardMsg();
            StartCoroutine(WaitForUISequence());
            yield return null;

            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
            {
                AdvanceActiveCustomSequenceCoroutine();
            }, true, false, TutorialUI.TutorialPosition.UP);
            tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
            GameObject equipButton = GameObject.FindGameObjectWithTag("CheckpointReadyEquipButton");
            tutorial.SetFinger(equipButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            // The same equip-and-wait pattern as page 0, with its own subscribe and unsubscribe
            // around the yield.
            checkpointReady.EquipCard();

            checkpointReady.EquipCardSuccessListener -= AdvanceActiveCustomSequenceCoroutine;
            checkpointReady.EquipCardSuccessListener += AdvanceActiveCustomSequenceCoroutine;
            yield return null;
            checkpointReady.EquipCardSuccessListener -= AdvanceActiveCustomSequenceCoroutine;

            SceneSingleton<UIManage>.Instance.HideTutorial();
        }

        // Show and then equip the third card
        CardUI thirdCard = checkpointReady.GetFirstCardByPageNum(2);
        if (!thirdCard.IsBossEquiped())
        {
            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
            {
                AdvanceActiveCustomSequenceCoroutine();
            }, true, false, TutorialUI.TutorialPosition.UP);
            tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
            // The same steps as page 1, with index 2 for the page button, RefreshBag and the card.
            GameObject mountSlotButton = checkpointReady.bagPageButtons[2];
            tutorial.SetFinger(mountSlotButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce(cardPageClickAudio);
            checkpointReady.RefreshBag(2);
            StartCoroutine(WaitForUISequence());
            yield return null;

            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
            {
                AdvanceActiveCustomSequenceCoroutine();
            }, true, false, TutorialUI.TutorialPosition.UP);
            tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
            tutorial.SetFinger(thirdCard.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce(cardClickAudio);
            thirdCard.ShowCardMsg();
            StartCoroutine(WaitForUISequence());
            yield return null;

            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
            {
                AdvanceActiveCustomSequenceCoroutine();
            }, true, false, TutorialUI.TutorialPosition.UP);
            tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
            GameObject equipButton = GameObject.FindGameObjectWithTag("CheckpointReadyEquipButton");
            tutorial.SetFinger(equipButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            checkpointReady.EquipCard();

            checkpointReady.EquipCardSuccessListener -= AdvanceActiveCustomSequenceCoroutine;
            checkpointReady.EquipCardSuccessListener += AdvanceActiveCustomSequenceCoroutine;
            yield return null;
            checkpointReady.EquipCardSuccessListener -= AdvanceActiveCustomSequenceCoroutine;

            SceneSingleton<UIManage>.Instance.HideTutorial();
        }

        // Press "OK" button
        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, () =>
        {
            AdvanceActiveCustomSequenceCoroutine();
        }, true, false, TutorialUI.TutorialPosition.UP);
        tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
        // The OK button comes from confirmBtnObj on the view, not from a tag lookup.
        GameObject confirmButton = checkpointReady.confirmBtnObj;
        tutorial.SetFinger(confirmButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();
        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(setDefenseOkAudio);
        // Close is the simulated OK press; only after it does the sequence mark itself done and
        // deactivate.
        checkpointReady.Close();
        
        mngr.MarkCustomSequenceDone(this.Id, Deactive);
    }

    public override void CustomEventOccurredWhileActive(string e)
    {
        // Any TE_PVPMode received while the sequence is active advances it, which is what resumes
        // the wait after PvpBtnOnClick.
        if (e.Equals("TE_PVPMode"))
        {
            AdvanceActiveCustomSequenceCoroutine();
        }
    }
}
