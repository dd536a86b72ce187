/*
 * Shows missionCompletedMenu when a mission completes, unless the in-game tutorial sequence is
 * active. It subscribes to mission completion in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class MissionCompletedListener : MonoBehaviour {
    public MissionCompletedMenu missionCompletedMenu;
	
    void Start() {
        GameState.Instance.MissionStatus.MissionCompletedListeners += 
            new MissionManager.MissionDidComplete(MissionCompleted);
    }
    
    void OnDestroy() {
        GameState.Instance.MissionStatus.MissionCompletedListeners -= 
            new MissionManager.MissionDidComplete(MissionCompleted);
    }
    
    void MissionCompleted(Mission m) {
        if (!CustomSequenceManager.Instance.IsCustomSequenceActive(
                typeof(IngameTutorialSequence).ToString())) {
            // The handler removes itself once the menu is shown, so the menu opens only once;
            // while the tutorial runs, it stays subscribed.
            GameState.Instance.MissionStatus.MissionCompletedListeners -=
                new MissionManager.MissionDidComplete(MissionCompleted);
            missionCompletedMenu.gameObject.SetActive(true);
        }
    }
}
