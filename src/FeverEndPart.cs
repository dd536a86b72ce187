/*
 * A trigger that, on its first contact with a player character after being enabled, reactivates
 * the fever carrier so the player can leave the fever.
 */
using UnityEngine;

public class FeverEndPart : MonoBehaviour {
    private bool collided;

    protected void OnEnable() {
        collided = false;
    }

    private void OnTriggerEnter(Collider coll) {
        if (collided) {
            return;
        }

        var player = coll.GetComponentInParent<PlayerCharacter>();

        if (player == null && coll.transform.parent != null) {
            // Falls back to searching the children of the collider's parent.
            player = coll.transform.parent.GetComponentInChildren<PlayerCharacter>();
        }

        if (player == null) {
            return;
        }

        collided = true;
        SceneSingleton<FeverController>.Instance.ActiveFeverCarrier();
    }
}
