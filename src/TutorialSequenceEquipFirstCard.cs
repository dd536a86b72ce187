/*
 * Walks the player through equipping a card from the second page of the checkpoint-ready bag. It
 * opens the PvE checkpoint-ready view, shows bag page 2, points at that page's first card and
 * shows its details, then points at the equip button, equips the card and marks the sequence done.
 * ShowOnUI is a stepped coroutine: after each yield it waits until
 * AdvanceActiveCustomSequenceCoroutine is invoked, either by the tutorial overlay's callback, the
 * equip-success listener or the WaitForUISequence started just before it. It follows
 * TutorialSequenceChooseFirstLevel and needs no triggering event.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;

public class TutorialSequenceEquipFirstCard : CustomSequence
{
    [EventRef]
    public string clickFirstCardAudio;

    protected UI_CheckpointsReady checkpointReady;
    private string firstCardId = "101";

    public override string SequenceRequiredDone
    {
        get { return typeof(TutorialSequenceChooseFirstLevel).ToString(); }
    }

    public override string RequiredEventToActivate
    {
        get { return null; }
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);
        StartCustomSequenceCoroutine(ShowOnUI());
    }

    private IEnumerator ShowOnUI()
    {
        // Open checkpoint ready, check bag view
        SceneSingleton<UIManage>.Instance.OpenCheckPointsReady(isPve: true);
        // Read after OpenCheckPointsReady so the reference belongs to the view just opened; every
        // later step reuses this field.
        checkpointReady = SceneSingleton<UIManage>.Instance.checkPointScript;
        StartCoroutine(WaitForUISequence());
        yield return null;

        // Page 2 is used again by GetFirstCardByPageNum below; the two numbers must agree so the
        // finger lands on a card that is on screen.
        checkpointReady.RefreshBag(2);
        StartCoroutine(WaitForUISequence());
        yield return null;

        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
        TutorialUI tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;

        CardUI firstCard = checkpointReady.GetFirstCardByPageNum(2);
        tutorial.SetFinger(firstCard.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();
        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(clickFirstCardAudio);
        firstCard.ShowCardMsg();
        StartCoroutine(WaitForUISequence());
        yield return null;

        SceneSingleton<UIManage>.Instance.ShowTutorial(string.Empty, AdvanceActiveCustomSequenceCoroutine, true, false, TutorialUI.TutorialPosition.UP);
        tutorial = SceneSingleton<UIManage>.Instance.tutorialUI;

        GameObject equipButton = GameObject.FindGameObjectWithTag("CheckpointReadyEquipButton");
        tutorial.SetFinger(equipButton.GetComponent<RectTransform>(), TutorialUI.FingerPosition.Up);
        yield return null;

        SceneSingleton<UIManage>.Instance.HideTutorial();

        checkpointReady.EquipCard();
        // Removing before adding leaves a single subscription. The handler is removed again after
        // the yield, so a later equip does not advance this sequence.
        checkpointReady.EquipCardSuccessListener -= AdvanceActiveCustomSequenceCoroutine;
        checkpointReady.EquipCardSuccessListener += AdvanceActiveCustomSequenceCoroutine;
        yield return null;
        checkpointReady.EquipCardSuccessListener -= AdvanceActiveCustomSequenceCoroutine;

        mngr.MarkCustomSequenceDone(Id, Deactive);
    }
}
