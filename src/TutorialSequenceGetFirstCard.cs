/*
 * Shows the starting cards from the game config on the card-reveal view and finishes when that
 * view reports it has closed. It runs on TE_MainMenu after IngameTutorialSequence, and only while
 * the last cleared stage encodes below 10000. TutorialSequence opens the view and subscribes
 * CardOpened, which unsubscribes itself, logs an analytics event and marks the sequence done.
 */
using System.Collections;
using System.Collections.Generic;

public class TutorialSequenceGetFirstCard : CustomSequence
{
    protected ShowCards showCards;

    public override string SequenceRequiredDone
    {
        get { return typeof(IngameTutorialSequence).ToString(); }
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
        // Packs the stage as difficulty*10000 + region*100 + sub. For example, difficulty 0,
        // region 3, sub 5 gives 305, which passes; difficulty 1, region 0, sub 0 gives 10000,
        // which fails.
        int stageId = stage.difficulty * 10000 + stage.regionIndex * 100 + stage.subIndex;

        return (stageId < 10000);
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);
        StartCustomSequenceCoroutine(TutorialSequence());
    }

    protected IEnumerator TutorialSequence()
    {
        OpenShowCards();
        showCards = SceneSingleton<UIManage>.Instance.showCardsScript;
        // Removing then adding leaves a single subscription even if this step runs more than once.
        showCards.closeViewListenerForTutorial -= CardOpened;
        showCards.closeViewListenerForTutorial += CardOpened;
        yield return null;
    }

    protected void CardOpened()
    {
        showCards.closeViewListenerForTutorial -= CardOpened;
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("tutorial_get_first_card", true);

        mngr.MarkCustomSequenceDone(Id, Deactive);
    }

    protected void OpenShowCards()
    {
        List<string> initialCardIds = GameDatas.configs.InitialCards;

        SceneSingleton<UIManage>.Instance.OpenShowCards(initialCardIds, false);
    }
}
