/*
 * Plays a cutscene prefab, loaded from Resources under cutscene/ by the configured name, placed on
 * top of the Loading object's children. The sequence is marked done when the player reports that
 * all pages have been shown. CanActivate refuses every event, so ShouldForceActive, which is true
 * once the last cleared stage encodes to 10103 or more, is the only check here that can allow it.
 * It follows TutorialSequenceMissionPanel.
 */
using UnityEngine;

public class TutorialSequenceIndoorCutscene : CustomSequence
{
    public string cutscenePlayerName;
    private CutscenePlayer cutscenePlayer;

    public override string RequiredEventToActivate
    {
        get { return "TE_ChooseLevel"; }
    }

    public override string SequenceRequiredDone
    {
        get { return typeof(TutorialSequenceMissionPanel).ToString(); }
    }

    public override bool CanActivate(string eventName)
    {
        return false;
    }

    public override bool ShouldForceActive()
    {
        GameController.LastSucceedStage stage = Singleton<GameController>.Instance.lastSucceedStage;
        int stageId = stage.difficulty * 10000 + stage.regionIndex * 100 + stage.subIndex;

        // For example, difficulty 1, region 1, sub 3 gives 10103 and passes, while sub 2 gives
        // 10102 and does not.
        return (stageId >= 10103);
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);
        TutorialCutscene();
    }

    private void TutorialCutscene()
    {
        CutscenePlayer cutscenePrefab = Resources.Load<CutscenePlayer>("cutscene/" + cutscenePlayerName);
        cutscenePlayer = GameObject.Instantiate(cutscenePrefab);
        cutscenePlayer.transform.SetParent(SceneSingletonRequireExisting<Loading>.Instance.transform);
        // As the last sibling, the cutscene draws above the Loading object's other children.
        cutscenePlayer.transform.SetAsLastSibling();
        Utility.ResetRectTransform(cutscenePlayer.gameObject);
        cutscenePlayer.OPMangaPlayerAllPageShowedListener -= CutsceneFinish;
        cutscenePlayer.OPMangaPlayerAllPageShowedListener += CutsceneFinish;
        cutscenePlayer.Initialize();
    }

    private void CutsceneFinish()
    {
        cutscenePlayer.OPMangaPlayerAllPageShowedListener -= CutsceneFinish;
        // The instance is destroyed inside the done callback, so it stays in the scene until the
        // manager calls back.
        mngr.MarkCustomSequenceDone(Id, delegate
        {
            Deactive();

            GameObject.DestroyObject(cutscenePlayer.gameObject);
        });
    }
}
