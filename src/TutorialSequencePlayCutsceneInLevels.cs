/*
 * Plays a named cutscene prefab from Resources under cutscene/ on the UI manager's canvas2, with
 * no prerequisite sequence or required event. It marks itself done in Activate, with no callback,
 * before loading anything. Completion is therefore recorded even if the prefab is missing or the
 * cutscene never reports its end.
 */
using UnityEngine;

public class TutorialSequencePlayCutsceneInLevels : CustomSequence
{
    public string cutscenePlayerName;
    private CutscenePlayer cutscenePlayer;

    public override string RequiredEventToActivate
    {
        get { return null; }
    }

    public override string SequenceRequiredDone
    {
        get { return null; }
    }

    public override bool CanActivate(string eventName)
    {
        return base.CanActivate(eventName);
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);
        mngr.MarkCustomSequenceDone(Id, null);
        TutorialCutscene();
    }

    private void TutorialCutscene()
    {
        // Load Cutscene prefab 
        CutscenePlayer cutscenePrefab = Resources.Load<CutscenePlayer>("cutscene/" + cutscenePlayerName);
        // A missing prefab deactivates the sequence at once; it was already marked done in
        // Activate, so nothing is left pending.
        if (cutscenePrefab == null)
        {
            Deactive();
            return;
        }

        cutscenePlayer = GameObject.Instantiate(cutscenePrefab);
        cutscenePlayer.transform.SetParent(SceneSingleton<UIManage>.Instance.canvas2);
        cutscenePlayer.transform.SetAsLastSibling();
        Utility.ResetRectTransform(cutscenePlayer.gameObject);
        cutscenePlayer.OPMangaPlayerAllPageShowedListener -= CutsceneFinish;
        cutscenePlayer.OPMangaPlayerAllPageShowedListener += CutsceneFinish;
        cutscenePlayer.Initialize();
    }

    private void CutsceneFinish()
    {
        // Unsubscribes first, then deactivates and destroys the instance directly, since
        // completion was already recorded in Activate.
        cutscenePlayer.OPMangaPlayerAllPageShowedListener -= CutsceneFinish;
        Deactive();
        GameObject.DestroyObject(cutscenePlayer.gameObject);
    }
}
