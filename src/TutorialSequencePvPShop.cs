/*
 * Shows the player the PvP ladder shop. If the main menu is active, it first points at the PvP
 * button and waits for TE_PVPMode. It then points at the shop button, opens the shop and shows a
 * text panel, then refreshes the shop with the player's POINTS balance and marks itself done. It
 * may start on TE_MainMenu or TE_PVPMode after TutorialSequenceFirstPvPBattle. TutorialSequence is
 * a stepped coroutine resumed by AdvanceActiveCustomSequenceCoroutine from overlay callbacks,
 * WaitForUISequence, and CustomEventOccurredWhileActive while NeedOccurredEventWhileActive is
 * raised.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class TutorialSequencePvPShop : CustomSequence
{
    [EventRef]
    public string mainMenuPvpClickAudio;
    [EventRef]
    public string ladderShopAudip;

    /// <summary>
    /// True only during the wait after the PvP button click, so TE_PVPMode at any other time does
    /// not advance the sequence.
    /// </summary>
    protected bool NeedOccurredEventWhileActive = false;

    public override string RequiredEventToActivate
    {
        get { return null; }
    }

    public override string SequenceRequiredDone
    {
        get { return typeof(TutorialSequenceFirstPvPBattle).ToString(); }
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);
        StartCustomSequenceCoroutine(TutorialSequence());
    }

    public override bool CanActivate(string eventName)
    {
        if (base.CanActivate(eventName))
        {
            // Even with base approval, activation is limited to these two events; any other name,
            // including null, returns false.
            if (eventName == "TE_MainMenu" || eventName == "TE_PVPMode")
            {
                return true;
            }
        }

        return false;
    }

    IEnumerator TutorialSequence()
    {
        string tutorialText = string.Empty;

        // When the main menu is null or inactive, the PvP button step is skipped and the sequence
        // begins at the shop button.
        if (SceneSingleton<UIManage>.Instance.mainMenuScript != null && SceneSingleton<UIManage>.Instance.mainMenu.activeSelf)
        {
            UI_MainMenu mainMenu = SceneSingleton<UIManage>.Instance.mainMenuScript;

            SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
            TutorialUI tutorialUI = SceneSingleton<UIManage>.Instance.tutorialUI;
            Button PvPButton = mainMenu.pvpBtn;
            tutorialUI.SetFinger(PvPButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
            yield return null;

            SceneSingleton<UIManage>.Instance.HideTutorial();
            SoundManager<MenuSoundManager>.instance.PlaySoundOnce(mainMenuPvpClickAudio);
            mainMenu.PvpBtnOnClick();
            NeedOccurredEventWhileActive = true;
            yield return null;
            NeedOccurredEventWhileActive = false;
        }

        // Waits for the UI in both branches before searching for the tagged shop button.
        StartCoroutine(WaitForUISequence());
        yield return null;

        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
        TutorialUI tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;
        UI_Ladder ladder = SceneSingleton<UIManage>.Instance.ladderScript;
        GameObject shopButton = GameObject.FindGameObjectWithTag("PvPShopButton");
        tutorial.SetFinger(shopButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(ladderShopAudip);
        // The overlay stays up while the shop opens and during the wait, and is hidden only
        // afterwards.
        ladder.OnShopClicked();
        StartCoroutine(WaitForUISequence());
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();
        UI_Laddder_shop shop = SceneSingleton<UIManage>.Instance.ladderShopScript;
        // The shop shows 0 while the text panel is up; the real POINTS balance is applied through
        // RefreshWithAnimation only after the panel is dismissed.
        shop.Refresh(0);

        tutorialText = Translatable.GetTranslation("Tutorial.FirstPvPBattle6");
        SceneSingleton<UIManage>.Instance.ShowTutorial(tutorialText, AdvanceActiveCustomSequenceCoroutine, true, true, TutorialUI.TutorialPosition.UP);
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();
        shop.RefreshWithAnimation(Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(Wallet.Currency.POINTS));

        mngr.MarkCustomSequenceDone(Id, Deactive);
    }

    /// <summary>
    /// Does not call the base handler; it advances only on TE_PVPMode while the flag is raised.
    /// </summary>
    public override void CustomEventOccurredWhileActive(string e)
    {
        if (NeedOccurredEventWhileActive)
        {
            if (e == "TE_PVPMode")
            {
                AdvanceActiveCustomSequenceCoroutine();
            }
        }
    }
}
