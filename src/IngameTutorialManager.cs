/*
 * Holds the scene hooks for the in-game tutorial. In Exercise mode it hides the listed objects at
 * Start and can start the tutorial sequence. When the first tutorial run finishes, it initializes
 * the custom sequence manager, sends it TE_RunEnded and hides the player target.
 */
using FMODUnity;
using UnityEngine;

public class IngameTutorialManager : SceneSingletonRequireExisting<IngameTutorialManager>
{
    public TutorialNotification Notification;

    public GameObject[] ObjsToHide;

    [EventRef]
    public string merlinTalkAudio;

    /// <summary>
    /// Returns merlinTalkAudio unchanged; no choice between clips is made.
    /// </summary>
    public string GetRandomMerlinAudioClip()
    {
        return merlinTalkAudio;
    }
    public void FirstRunTutorialDone()
    {
        // Initialize runs before the event is raised, so the manager is bound to the meta events
        // handler when TE_RunEnded reaches it.
        Singleton<CustomSequenceManager>.Instance.Initialize(Singleton<GameController>.Instance.MetaEventsHandler);
        Singleton<CustomSequenceManager>.Instance.CustomSequenceEventOccurred("TE_RunEnded");
        SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.gameObject.SetActive(false);
    }

    public void StartTutorialRunning()
    {
        if (GameController.CurrentGameMode == GameController.GameMode.Exercise
            && IngameTutorialSequence.Instance != null)
        {
            IngameTutorialSequence.Instance.StartRunning();
        }
    }

    void Start()
    {
        if (GameController.CurrentGameMode == GameController.GameMode.Exercise)
        {
            foreach (GameObject obj in ObjsToHide)
            {
                obj.SetActive(false);
            }
        }
    }
}
